namespace DalreRel.Win.MenuApp.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalreRel.Win.MenuApp.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _Abort {
            get {
                return ResourceManager.GetString("_Abort", resourceCulture);
            }
        }
        
        internal static string _About_draderex_Backend___ {
            get {
                return ResourceManager.GetString("_About_draderex_Backend___", resourceCulture);
            }
        }
        
        internal static string _Close {
            get {
                return ResourceManager.GetString("_Close", resourceCulture);
            }
        }
        
        internal static string _Collect_support_information___ {
            get {
                return ResourceManager.GetString("_Collect_support_information___", resourceCulture);
            }
        }
        
        internal static string _Ignore {
            get {
                return ResourceManager.GetString("_Ignore", resourceCulture);
            }
        }
        
        internal static string _Next {
            get {
                return ResourceManager.GetString("_Next", resourceCulture);
            }
        }
        
        internal static string _Please_enter_ {
            get {
                return ResourceManager.GetString("_Please_enter_", resourceCulture);
            }
        }
        
        internal static string _Retry {
            get {
                return ResourceManager.GetString("_Retry", resourceCulture);
            }
        }
        
        internal static string A_remote_assistance_session_could_not_be_started__r_nFile___0___not_found_ {
            get {
                return ResourceManager.GetString("A_remote_assistance_session_could_not_be_started__r_nFile___0___not_found_", resourceCulture);
            }
        }
        
        internal static string A_remote_assistance_session_to_the_draderex_Support_will_be_initiated__r_n_r_nPlease_note__The_draderex_Support_will_have_temporary_access_to_your_computer_during_the_session__r_n_r_nDo_you_want_to_start_a_remote_assistance_session_now_ {
            get {
                return ResourceManager.GetString("A_remote_assistance_session_to_the_draderex_Support_will_be_initiated__r_n_r_nPlease_note__The_draderex_Support_will_have_temporary_access_to_your_computer_during_the_session__r_n_r_nDo_you_want_to_start_a_remote_assistance_session_now_", resourceCulture);
            }
        }
        
        internal static string About_draderex {
            get {
                return ResourceManager.GetString("About_draderex", resourceCulture);
            }
        }
        
        internal static string About_draderex_menu {
            get {
                return ResourceManager.GetString("About_draderex_menu", resourceCulture);
            }
        }
        
        internal static string Always_use_default_settings {
            get {
                return ResourceManager.GetString("Always_use_default_settings", resourceCulture);
            }
        }
        
        internal static string draderex_Backend_local_copy_ {
            get {
                return ResourceManager.GetString("draderex_Backend_local_copy_", resourceCulture);
            }
        }
        
        internal static string draderex_Backend_version_ {
            get {
                return ResourceManager.GetString("draderex_Backend_version_", resourceCulture);
            }
        }
        
        internal static string draderex_Client_setup_version_ {
            get {
                return ResourceManager.GetString("draderex_Client_setup_version_", resourceCulture);
            }
        }
        
        internal static string draderex_Client_version_ {
            get {
                return ResourceManager.GetString("draderex_Client_version_", resourceCulture);
            }
        }
        
        internal static string draderex_Error_Report {
            get {
                return ResourceManager.GetString("draderex_Error_Report", resourceCulture);
            }
        }
        
        internal static string draderex_Help {
            get {
                return ResourceManager.GetString("draderex_Help", resourceCulture);
            }
        }
        
        internal static string draderex_menu_Options {
            get {
                return ResourceManager.GetString("draderex_menu_Options", resourceCulture);
            }
        }
        
        internal static string draderex_Menu_version_ {
            get {
                return ResourceManager.GetString("draderex_Menu_version_", resourceCulture);
            }
        }
        
        internal static string draderex_VersionDetector_not_found__Please_install_draderex_VersionDetector_and_try_again_ {
            get {
                return ResourceManager.GetString("draderex_VersionDetector_not_found__Please_install_draderex_VersionDetector_and_try_again_", resourceCulture);
            }
        }
        
        internal static string draderex_Workspace_files____amsws____amsws {
            get {
                return ResourceManager.GetString("draderex_Workspace_files____amsws____amsws", resourceCulture);
            }
        }
        
        internal static string An_error_occured_on_starting_the_remote_assistance_session__r_n_0_ {
            get {
                return ResourceManager.GetString("An_error_occured_on_starting_the_remote_assistance_session__r_n_0_", resourceCulture);
            }
        }
        
        internal static string Application_started_from_network_location_could_cause_runtime_problems__Use_system_selection_instead {
            get {
                return ResourceManager.GetString("Application_started_from_network_location_could_cause_runtime_problems__Use_system_selection_instead", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Change_Color___ {
            get {
                return ResourceManager.GetString("Change_Color___", resourceCulture);
            }
        }
        
        internal static string Close_depending_forms_ {
            get {
                return ResourceManager.GetString("Close_depending_forms_", resourceCulture);
            }
        }
        
        internal static string Close_Window {
            get {
                return ResourceManager.GetString("Close_Window", resourceCulture);
            }
        }
        
        internal static string Collect_support_information {
            get {
                return ResourceManager.GetString("Collect_support_information", resourceCulture);
            }
        }
        
        internal static string Copy_information_to_clipboard {
            get {
                return ResourceManager.GetString("Copy_information_to_clipboard", resourceCulture);
            }
        }
        
        internal static string Create_new_window_to_launch_a_service__recommended_ {
            get {
                return ResourceManager.GetString("Create_new_window_to_launch_a_service__recommended_", resourceCulture);
            }
        }
        
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        internal static string Delete_Workspace {
            get {
                return ResourceManager.GetString("Delete_Workspace", resourceCulture);
            }
        }
        
        internal static string Dependent_Windows {
            get {
                return ResourceManager.GetString("Dependent_Windows", resourceCulture);
            }
        }
        
        internal static string Display_status_bar {
            get {
                return ResourceManager.GetString("Display_status_bar", resourceCulture);
            }
        }
        
        internal static string Do_you_really_want_to_delete_workspace___0___ {
            get {
                return ResourceManager.GetString("Do_you_really_want_to_delete_workspace___0___", resourceCulture);
            }
        }
        
        internal static string Do_you_really_want_to_overwrite_workspace__0__ {
            get {
                return ResourceManager.GetString("Do_you_really_want_to_overwrite_workspace__0__", resourceCulture);
            }
        }
        
        internal static string Do_you_really_want_to_quit__0__ {
            get {
                return ResourceManager.GetString("Do_you_really_want_to_quit__0__", resourceCulture);
            }
        }
        
        internal static string Drop_operation_failed_0 {
            get {
                return ResourceManager.GetString("Drop_operation_failed_0", resourceCulture);
            }
        }
        
        internal static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string Error_reading_file___0____Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_ {
            get {
                return ResourceManager.GetString("Error_reading_file___0____Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_", resourceCulture);
            }
        }

        internal static string Error_Report {
            get {
                return ResourceManager.GetString("Error_Report", resourceCulture);
            }
        }
        
        internal static string Error_restoring_workspace__The_workspace__0__could_not_be_restored_ {
            get {
                return ResourceManager.GetString("Error_restoring_workspace__The_workspace__0__could_not_be_restored_", resourceCulture);
            }
        }
        
        internal static string Error_storing_workspace__The_workspace__0__could_not_be_stored_completely_ {
            get {
                return ResourceManager.GetString("Error_storing_workspace__The_workspace__0__could_not_be_stored_completely_", resourceCulture);
            }
        }

        internal static string ErrorHeader {
            get {
                return ResourceManager.GetString("ErrorHeader", resourceCulture);
            }
        }
        
        internal static string ErrorHeaderNoEmail {
            get {
                return ResourceManager.GetString("ErrorHeaderNoEmail", resourceCulture);
            }
        }
        
        internal static string Exception_handling_failed__Application_will_terminate_now_ {
            get {
                return ResourceManager.GetString("Exception_handling_failed__Application_will_terminate_now_", resourceCulture);
            }
        }
        
        internal static string ExceptionInterviewForm_StepsToReproduce {
            get {
                return ResourceManager.GetString("ExceptionInterviewForm_StepsToReproduce", resourceCulture);
            }
        }
        
        internal static string Fatal_Exception_in__0_ {
            get {
                return ResourceManager.GetString("Fatal_Exception_in__0_", resourceCulture);
            }
        }

        internal static string Forms {
            get { 
                return ResourceManager.GetString("Forms", resourceCulture); 
            }
        }
        
        internal static string FromQuitOnFatalError_Message {
            get {
                return ResourceManager.GetString("FromQuitOnFatalError_Message", resourceCulture);
            }
        }
        
        internal static string General_Settings {
            get { 
                return ResourceManager.GetString("General_Settings", resourceCulture); 
            }
        }
        
        internal static string German {
            get {
                return ResourceManager.GetString("German", resourceCulture);
            }
        }
        
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        internal static string HelpMessage {
            get {
                return ResourceManager.GetString("HelpMessage", resourceCulture);
            }
        }
        
        internal static string Hide_forms_of_inactive_tabs {
            get {
                return ResourceManager.GetString("Hide_forms_of_inactive_tabs", resourceCulture);
            }
        }
        
        internal static string Hide_tool_windows_not_needed_when_start_page_is_shown {
            get {
                return ResourceManager.GetString("Hide_tool_windows_not_needed_when_start_page_is_shown", resourceCulture);
            }
        }
        
        internal static string Highlight_tab_of_active_service {
            get {
                return ResourceManager.GetString("Highlight_tab_of_active_service", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string Interval_for_checking_the_inbox_for_unread_messages__in_minutes__ {
            get {
                return ResourceManager.GetString("Interval_for_checking_the_inbox_for_unread_messages__in_minutes__", resourceCulture);
            }
        }
        
        internal static string Invalid_appPath_parameter_specified____0___is_not_a_valid_path_ {
            get {
                return ResourceManager.GetString("Invalid_appPath_parameter_specified____0___is_not_a_valid_path_", resourceCulture);
            }
        }
        
        internal static string Invalid_localBinPath_parameter_specified____0___is_not_a_valid_path {
            get {
                return ResourceManager.GetString("Invalid_localBinPath_parameter_specified____0___is_not_a_valid_path", resourceCulture);
            }
        }
        
        internal static string Load_Settings {
            get {
                return ResourceManager.GetString("Load_Settings", resourceCulture);
            }
        }
        
        internal static string Local_Workstation {
            get { 
                return ResourceManager.GetString("Local_Workstation", resourceCulture); 
            }
        }
        
        internal static string Messages {
            get { 
                return ResourceManager.GetString("Messages", resourceCulture); 
            }
        }
        
        internal static string Minimize_main_window_into_system_tray {
            get {
                return ResourceManager.GetString("Minimize_main_window_into_system_tray", resourceCulture);
            }
        }
        
        internal static string Minimize_main_window_on_startup {
            get {
                return ResourceManager.GetString("Minimize_main_window_on_startup", resourceCulture);
            }
        }
        
        internal static string Navigate_to_start_page_when_last_browser_window_is_closed {
            get {
                return ResourceManager.GetString("Navigate_to_start_page_when_last_browser_window_is_closed", resourceCulture);
            }
        }

        internal static string Navigation_to_address___0___failed__Invalid_address_format__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__ {
            get {
                return ResourceManager.GetString("Navigation_to_address___0___failed__Invalid_address_format__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__", resourceCulture);
            }
        }
        
        internal static string Navigation_to_address___0___failed__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__ {
            get {
                return ResourceManager.GetString("Navigation_to_address___0___failed__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__", resourceCulture);
            }
        }
        
        internal static string New_Messages {
            get {
                return ResourceManager.GetString("New_Messages", resourceCulture);
            }
        }
        
        internal static string New_Window {
            get { 
                return ResourceManager.GetString("New_Window", resourceCulture); 
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string No_entries {
            get {
                return ResourceManager.GetString("No_entries", resourceCulture);
            }
        }
        
        internal static string No_Workspace {
            get {
                return ResourceManager.GetString("No_Workspace", resourceCulture);
            }
        }
        
        internal static string Number_of_displayed_items_in_Recently_Used_Services_list_ {
            get {
                return ResourceManager.GetString("Number_of_displayed_items_in_Recently_Used_Services_list_", resourceCulture);
            }
        }
        
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        internal static string Open_draderex {
            get { 
                return ResourceManager.GetString("Open_draderex", resourceCulture); 
            }
        }
        
        internal static string Open_draderex_inbox {
            get { 
                return ResourceManager.GetString("Open_draderex_inbox", resourceCulture); 
            }
        }
        
        internal static string Open_dependent_windows_docked {
            get {
                return ResourceManager.GetString("Open_dependent_windows_docked", resourceCulture);
            }
        }
        
        internal static string Open_dependent_windows_docked_in_a_new_horizontal_tab_group {
            get {
                return ResourceManager.GetString("Open_dependent_windows_docked_in_a_new_horizontal_tab_group", resourceCulture);
            }
        }
        
        internal static string Open_dependent_windows_docked_in_a_new_vertical_tab_group {
            get {
                return ResourceManager.GetString("Open_dependent_windows_docked_in_a_new_vertical_tab_group", resourceCulture);
            }
        }
        
        internal static string Open_dependent_windows_floating {
            get {
                return ResourceManager.GetString("Open_dependent_windows_floating", resourceCulture);
            }
        }
        
        internal static string Open_forms_docked {
            get { 
                return ResourceManager.GetString("Open_forms_docked", resourceCulture); 
            }
        }
        
        internal static string Opening__0____ {
            get { 
                return ResourceManager.GetString("Opening__0____", resourceCulture); 
            }
        }
        
        internal static string Print_preview_for_document_of_this_type_is_not_supported_yet_ {
            get {
                return ResourceManager.GetString("Print_preview_for_document_of_this_type_is_not_supported_yet_", resourceCulture);
            }
        }

        internal static string Printing_documents_of_this_type_is_not_supported_yet_ {
            get {
                return ResourceManager.GetString("Printing_documents_of_this_type_is_not_supported_yet_", resourceCulture);
            }
        }

        internal static string Processing_dropped_items___ {
            get {
                return ResourceManager.GetString("Processing_dropped_items___", resourceCulture);
            }
        }

        internal static string Quit_draderex {
            get {
                return ResourceManager.GetString("Quit_draderex", resourceCulture);
            }
        }
        
        internal static string Recently_Used_Services {
            get { 
                return ResourceManager.GetString("Recently_Used_Services", resourceCulture); 
            }
        }
        
        internal static string Remote_Assistance_Session {
            get {
                return ResourceManager.GetString("Remote_Assistance_Session", resourceCulture);
            }
        }
        
        internal static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        internal static string Rename_Workspace {
            get {
                return ResourceManager.GetString("Rename_Workspace", resourceCulture);
            }
        }
        
        internal static string Report__Error {
            get {
                return ResourceManager.GetString("Report__Error", resourceCulture);
            }
        }
        
        internal static string Reset_to_default_settings_on_next_start {
            get {
                return ResourceManager.GetString("Reset_to_default_settings_on_next_start", resourceCulture);
            }
        }

        internal static string Restore_tool_window_positions {
            get {
                return ResourceManager.GetString("Restore_tool_window_positions", resourceCulture);
            }
        }

        internal static string Restore_Workspace {
            get {
                return ResourceManager.GetString("Restore_Workspace", resourceCulture);
            }
        }

        internal static string Restoring_Workspace___ {
            get {
                return ResourceManager.GetString("Restoring_Workspace___", resourceCulture);
            }
        }
        
        internal static string Reuse_existing_service_window_opening_a_link {
            get {
                return ResourceManager.GetString("Reuse_existing_service_window_opening_a_link", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string Select_Date {
            get {
                return ResourceManager.GetString("Select_Date", resourceCulture);
            }
        }
        
        internal static string Sending_E_Mail_failed_ {
            get {
                return ResourceManager.GetString("Sending_E-Mail_failed_", resourceCulture);
            }
        }
        
        internal static string Sending_error_report_failed_ {
            get {
                return ResourceManager.GetString("Sending_error_report_failed_", resourceCulture);
            }
        }
        
        internal static string Services_Startup {
            get {
                return ResourceManager.GetString("Services_Startup", resourceCulture);
            }
        }
        
        internal static string Show_notification_in_system_tray_if_I_have_unread_messages_in_my_inbox {
            get {
                return ResourceManager.GetString("Show_notification_in_system_tray_if_I_have_unread_messages_in_my_inbox", resourceCulture);
            }
        }
        
        internal static string Show_service_hierarchy_on_service_title {
            get {
                return ResourceManager.GetString("Show_service_hierarchy_on_service_title", resourceCulture);
            }
        }
        
        internal static string Start_draderex_Client_and_restore_the_selected_workspace_ {
            get {
                return ResourceManager.GetString("Start_draderex_Client_and_restore_the_selected_workspace_", resourceCulture);
            }
        }
        
        internal static string Start_draderex_menu_with_an_empty_environment {
            get {
                return ResourceManager.GetString("Start_draderex_menu_with_an_empty_environment", resourceCulture);
            }
        }
        
        internal static string Start_draderex_menu_with_last_used_environment {
            get {
                return ResourceManager.GetString("Start_draderex_menu_with_last_used_environment", resourceCulture);
            }
        }
        
        internal static string Start_draderex_menu_with_start_page {
            get {
                return ResourceManager.GetString("Start_draderex_menu_with_start_page", resourceCulture);
            }
        }
        
        internal static string Startup {
            get {
                return ResourceManager.GetString("Startup", resourceCulture);
            }
        }
        
        internal static string Status_Bar {
            get {
                return ResourceManager.GetString("Status_Bar", resourceCulture);
            }
        }
        
        internal static string StatusBarDefaultMessage {
            get {
                return ResourceManager.GetString("StatusBarDefaultMessage", resourceCulture);
            }
        }
        
        internal static string Steps_To_Reproduce {
            get {
                return ResourceManager.GetString("Steps_To_Reproduce", resourceCulture);
            }
        }
        
        internal static string Store {
            get {
                return ResourceManager.GetString("Store", resourceCulture);
            }
        }
        
        internal static string Store_Workspace {
            get {
                return ResourceManager.GetString("Store_Workspace", resourceCulture);
            }
        }
        
        internal static string Store_workspace_as_ {
            get {
                return ResourceManager.GetString("Store_workspace_as_", resourceCulture);
            }
        }
        
        internal static string Terminal_Service_Client {
            get {
                return ResourceManager.GetString("Terminal_Service_Client", resourceCulture);
            }
        }
        
        internal static string The_feature_needs_to_be_implemented_ {
            get {
                return ResourceManager.GetString("The_feature_needs_to_be_implemented_", resourceCulture);
            }
        }

        internal static string The_file___0___contains_invalid_data__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_ {
            get {
                return ResourceManager.GetString("The_file___0___contains_invalid_data__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_", resourceCulture);
            }
        }

        internal static string The_file___0___contains_invalid_text_encoding___1____Some_information_concerning_this_system_may_not_be_read_correctly___Please_contact_your_system_administrator_to_change_encoding_to_ANSI_ {
            get {
                return ResourceManager.GetString("The_file___0___contains_invalid_text_encoding___1____Some_information_concerning_this_system_may_not_be_read_correctly___Please_contact_your_system_administrator_to_change_encoding_to_ANSI_", resourceCulture);
            }
        }

        internal static string The_file___0___could_not_be_found__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_ {
            get {
                return ResourceManager.GetString("The_file___0___could_not_be_found__Some_features_of_the_program_will_be_deactivated__Please_contact_your_administrator_if_the_error_occurs_again_", resourceCulture);
            }
        }
        
        internal static string The_file__0__does_not_exist_ {
            get {
                return ResourceManager.GetString("The_file__0__does_not_exist_", resourceCulture);
            }
        }

        internal static string The_file_name___0___contains_non_ANSI_characters_and_cannot_be_processed___Please_rename_file_and_try_again_ {
            get {
                return ResourceManager.GetString("The_file_name___0___contains_non_ANSI_characters_and_cannot_be_processed___Please_rename_file_and_try_again_", resourceCulture);
            }
        }

        internal static string The_following_information_will_be_sent_within_the_error_report_ {
            get {
                return ResourceManager.GetString("The_following_information_will_be_sent_within_the_error_report_", resourceCulture);
            }
        }
        
        internal static string The_following_service_window_could_not__or_only_partially__be_stored__r_n_r_n_0_ {
            get {
                return ResourceManager.GetString("The_following_service_window_could_not__or_only_partially__be_stored__r_n_r_n_0_", resourceCulture);
            }
        }
        
        internal static string The_tool_window_configuration_could_not_be_restored_due_to_an_unknown_error_ {
            get {
                return ResourceManager.GetString("The_tool_window_configuration_could_not_be_restored_due_to_an_unknown_error_", resourceCulture);
            }
        }
        
        internal static string The_window__0__has_unsaved_changes__Do_you_really_want_to_close_ {
            get {
                return ResourceManager.GetString("The_window__0__has_unsaved_changes__Do_you_really_want_to_close_", resourceCulture);
            }
        }
        
        internal static string The_workspace____0____already_exists__Do_you_want_to_overwrite_the_existing_workspace_ {
            get {
                return ResourceManager.GetString("The_workspace____0____already_exists__Do_you_want_to_overwrite_the_existing_workspace_", resourceCulture);
            }
        }

        internal static string The_workspace_you_are_trying_to_load_is_not_compatible_to_this_client__If_you_continue__loading_might_fail_or_the_workspace_could_be_corrupted__Would_you_like_to_continue_ {
            get {
                return ResourceManager.GetString("The_workspace_you_are_trying_to_load_is_not_compatible_to_this_client__If_you_continue__loading_might_fail_or_the_workspace_could_be_corrupted__Would_you_like_to_continue_", resourceCulture);
            }
        }
        
        internal static string Theme {
            get {
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }
        
        internal static string To_load_the_workspace___0___all_open_service_windows_will_be_closed__Do_you_want_to_continue_ {
            get {
                return ResourceManager.GetString("To_load_the_workspace___0___all_open_service_windows_will_be_closed__Do_you_want_to_continue_", resourceCulture);
            }
        }
        
        internal static string Tool_Windows {
            get {
                return ResourceManager.GetString("Tool_Windows", resourceCulture);
            }
        }
        
        internal static string Use_active_service_window_to_launch_a_new_service__draderex_3_x_compatible_ {
            get {
                return ResourceManager.GetString("Use_active_service_window_to_launch_a_new_service__draderex_3_x_compatible_", resourceCulture);
            }
        }
        
        internal static string Use_settings_of_previous_session {
            get {
                return ResourceManager.GetString("Use_settings_of_previous_session", resourceCulture);
            }
        }
        
        internal static string View_third_party_licences {
            get {
                return ResourceManager.GetString("View_third_party_licences", resourceCulture);
            }
        }
        
        internal static string Window {
            get { 
                return ResourceManager.GetString("Window", resourceCulture); 
            }
        }
        
        internal static string Workspace {
            get {
                return ResourceManager.GetString("Workspace", resourceCulture);
            }
        }
        
        internal static string Workspace_as__0_ {
            get { 
                return ResourceManager.GetString("Workspace_as__0_", resourceCulture); 
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        internal static string You_are_currently_running_an_draderex_Backend_which_is_older_then_this_client___Some_settings_may_take_no_effect_or_may_not_work_as_expected_ {
            get {
                return ResourceManager.GetString("You_are_currently_running_an_draderex_Backend_which_is_older_then_this_client___Some_settings_may_take_no_effect_or_may_not_work_as_expected_", resourceCulture);
            }
        }
        
        internal static string You_have__0__new_messages_in_your_inbox_ {
            get {
                return ResourceManager.GetString("You_have__0__new_messages_in_your_inbox_", resourceCulture);
            }
        }
        
        internal static string You_have_1_new_message_in_your_inbox_ {
            get {
                return ResourceManager.GetString("You_have_1_new_message_in_your_inbox_", resourceCulture);
            }
        }
        
        internal static string You_have_no_new_messages_in_your_inbox_ {
            get {
                return ResourceManager.GetString("You_have_no_new_messages_in_your_inbox_", resourceCulture);
            }
        }
        
        internal static string Zoom___0___ {
            get {
                return ResourceManager.GetString("Zoom___0___", resourceCulture);
            }
        }
    }
}
