/*
 * Sets the calling thread's UI and formatting culture and merges a matching text resource
 * dictionary into the application resources. The parameterless and string overloads both end in
 * the CultureInfo overload. GetCurrentLanguage reads the UI culture back.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace draderex.RemoteClient
{
    public class LocalizationManager
    {
        public static void SetLanguage()
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture;
            // Re-applies the current UI culture, which also loads its text dictionary.
            SetLanguage(currentCulture.ToString());
        }

        public static CultureInfo GetCurrentLanguage()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        public static void SetLanguage(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;

            ResourceDictionary dict = new ResourceDictionary();
            // Only "de" and "de-DE" get the German texts; any other name, e.g. "de-AT" or "fr-FR",
            // falls back to the English dictionary.
            switch (culture.Name)
            {
                case "en":
                    dict.Source = new Uri(@"..\Resources\Texts.xaml", UriKind.Relative);
                    break;
                case "en-US":
                    dict.Source = new Uri(@"..\Resources\Texts.xaml", UriKind.Relative);
                    break;
                case "de":
                    dict.Source = new Uri(@"..\Resources\Texts.de.xaml", UriKind.Relative);
                    break;
                case "de-DE":
                    dict.Source = new Uri(@"..\Resources\Texts.de.xaml", UriKind.Relative);
                    break;
                default:
                    dict.Source = new Uri(@"..\Resources\Texts.xaml", UriKind.Relative);
                    break;
            }

            // Earlier dictionaries stay merged; lookups favour the last merged dictionary, so the
            // most recently set language wins.
            Application.Current.Resources.MergedDictionaries.Add(dict);
        }

        public static void SetLanguage(string cultureName)
        {
            // An unknown culture name makes the CultureInfo constructor throw before anything is
            // changed.
            SetLanguage(new CultureInfo(cultureName));
        }
    }
}
