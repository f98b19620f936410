namespace draderex.StaffPlanning.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("draderex.StaffPlanning.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型付けされたこのリソース クラスを使用して、すべてのリソース検索の
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string abort {
            get {
                return ResourceManager.GetString("abort", resourceCulture);
            }
        }
        
        internal static string allocate {
            get {
                return ResourceManager.GetString("allocate", resourceCulture);
            }
        }
        
        internal static string available {
            get {
                return ResourceManager.GetString("available", resourceCulture);
            }
        }
        
        internal static string choices {
            get {
                return ResourceManager.GetString("choices", resourceCulture);
            }
        }
        
        internal static string deallocate {
            get {
                return ResourceManager.GetString("deallocate", resourceCulture);
            }
        }
        
        internal static string decimal_places {
            get {
                return ResourceManager.GetString("decimal_places", resourceCulture);
            }
        }
        
        internal static string distribution {
            get {
                return ResourceManager.GetString("distribution", resourceCulture);
            }
        }
        
        internal static string end {
            get {
                return ResourceManager.GetString("end", resourceCulture);
            }
        }
        
        internal static string increase_to_specified_value {
            get {
                return ResourceManager.GetString("increase_to_specified_value", resourceCulture);
            }
        }
        
        internal static string nothing_change {
            get {
                return ResourceManager.GetString("nothing_change", resourceCulture);
            }
        }
        
        internal static string order {
            get {
                return ResourceManager.GetString("order", resourceCulture);
            }
        }
        
        internal static string personnelnumber {
            get {
                return ResourceManager.GetString("personnelnumber", resourceCulture);
            }
        }
        
        internal static string planning_modified_save {
            get {
                return ResourceManager.GetString("planning_modified_save", resourceCulture);
            }
        }
        
        internal static string projected {
            get {
                return ResourceManager.GetString("projected", resourceCulture);
            }
        }
        
        internal static string reserved {
            get {
                return ResourceManager.GetString("reserved", resourceCulture);
            }
        }
        
        internal static string resource {
            get {
                return ResourceManager.GetString("resource", resourceCulture);
            }
        }
        
        internal static string round {
            get {
                return ResourceManager.GetString("round", resourceCulture);
            }
        }
        
        internal static string save_planning {
            get {
                return ResourceManager.GetString("save_planning", resourceCulture);
            }
        }
        
        internal static string selected_personnelnumber {
            get {
                return ResourceManager.GetString("selected_personnelnumber", resourceCulture);
            }
        }
        
        internal static string start {
            get {
                return ResourceManager.GetString("start", resourceCulture);
            }
        }
        
        internal static string to_schedule {
            get {
                return ResourceManager.GetString("to_schedule", resourceCulture);
            }
        }
        
        internal static string to_schedule_selected {
            get {
                return ResourceManager.GetString("to_schedule_selected", resourceCulture);
            }
        }
        
        internal static string total {
            get {
                return ResourceManager.GetString("total", resourceCulture);
            }
        }
        
        internal static string total_available {
            get {
                return ResourceManager.GetString("total_available", resourceCulture);
            }
        }
        
        internal static string total_value {
            get {
                return ResourceManager.GetString("total_value", resourceCulture);
            }
        }
        
        internal static string unit_projected {
            get {
                return ResourceManager.GetString("unit_projected", resourceCulture);
            }
        }
        
        internal static string unit_total_value {
            get {
                return ResourceManager.GetString("unit_total_value", resourceCulture);
            }
        }
        
        internal static string vcTXERibAM {
            get {
                return ResourceManager.GetString("vcTXERibAM", resourceCulture);
            }
        }
        
        internal static string vcTXERibCW {
            get {
                return ResourceManager.GetString("vcTXERibCW", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay0 {
            get {
                return ResourceManager.GetString("vcTXERibDay0", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay1 {
            get {
                return ResourceManager.GetString("vcTXERibDay1", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay2 {
            get {
                return ResourceManager.GetString("vcTXERibDay2", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay3 {
            get {
                return ResourceManager.GetString("vcTXERibDay3", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay4 {
            get {
                return ResourceManager.GetString("vcTXERibDay4", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay5 {
            get {
                return ResourceManager.GetString("vcTXERibDay5", resourceCulture);
            }
        }
        
        internal static string vcTXERibDay6 {
            get {
                return ResourceManager.GetString("vcTXERibDay6", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon0 {
            get {
                return ResourceManager.GetString("vcTXERibMon0", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon1 {
            get {
                return ResourceManager.GetString("vcTXERibMon1", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon10 {
            get {
                return ResourceManager.GetString("vcTXERibMon10", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon11 {
            get {
                return ResourceManager.GetString("vcTXERibMon11", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon2 {
            get {
                return ResourceManager.GetString("vcTXERibMon2", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon3 {
            get {
                return ResourceManager.GetString("vcTXERibMon3", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon4 {
            get {
                return ResourceManager.GetString("vcTXERibMon4", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon5 {
            get {
                return ResourceManager.GetString("vcTXERibMon5", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon6 {
            get {
                return ResourceManager.GetString("vcTXERibMon6", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon7 {
            get {
                return ResourceManager.GetString("vcTXERibMon7", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon8 {
            get {
                return ResourceManager.GetString("vcTXERibMon8", resourceCulture);
            }
        }
        
        internal static string vcTXERibMon9 {
            get {
                return ResourceManager.GetString("vcTXERibMon9", resourceCulture);
            }
        }
        
        internal static string vcTXERiboclock {
            get {
                return ResourceManager.GetString("vcTXERiboclock", resourceCulture);
            }
        }
        
        internal static string vcTXERibPM {
            get {
                return ResourceManager.GetString("vcTXERibPM", resourceCulture);
            }
        }
        
        internal static string vcTXERibQuar0 {
            get {
                return ResourceManager.GetString("vcTXERibQuar0", resourceCulture);
            }
        }
        
        internal static string vcTXERibQuar1 {
            get {
                return ResourceManager.GetString("vcTXERibQuar1", resourceCulture);
            }
        }
        
        internal static string vcTXERibQuar2 {
            get {
                return ResourceManager.GetString("vcTXERibQuar2", resourceCulture);
            }
        }
        
        internal static string vcTXERibQuar3 {
            get {
                return ResourceManager.GetString("vcTXERibQuar3", resourceCulture);
            }
        }
    }
}
