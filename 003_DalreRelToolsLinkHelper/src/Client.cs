/*
 * Represents one client entry of a Backend, read through SelectSystemHelper from the backend's
 * MandantIni profile file. The string-id constructor reads description, alias and hidden flag from
 * the INI section named by that id. An empty id gives a placeholder with id 0. Image and ImagePath
 * are loaded on first access from the section's Icon setting and fall back to the backend's image
 * or path. GetParam and GetParamBool layer a client-section value over the backend's value.
 * Equality depends only on backend and id.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace DalreRel.Tools.LinkHelper
{
    public class Client
    {
        private Backend _backend;
        private string _name;
        private string _alias;
        private int _id;
        private bool _hidden;
        private Bitmap _image;
        private string _imagePath;
        private bool _imageLoaded;

        public Client(string id, Backend backend)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // int.Parse throws on a non-numeric or out-of-range id. The raw string, not the
                // parsed number, is the section read below, so "007" reads section "007" while Id
                // becomes 7.
                _id = int.Parse(id);
                _backend = backend;
                var section = id;
                // Description defaults to the section name itself. Alias defaults to the numeric
                // id as text, and Hidden defaults to false.
                _name = SelectSystemHelper.GetPrivateProfileString(section, "Description", section, _backend.MandantIni);
                _alias = SelectSystemHelper.GetPrivateProfileString(section, "Alias", _id.ToString(), _backend.MandantIni);
                _hidden = SelectSystemHelper.GetPrivateProfileBool(section, "Hidden", false, _backend.MandantIni);
            }
            else
            {
                // A null or empty id reads nothing from the INI file. Name becomes the not-found
                // resource text and Alias stays empty.
                _id = 0;
                _backend = backend;
                _name = Properties.Resources.BackendState_NotFound;
                _alias = string.Empty;
                _hidden = false;
            }
        }

        /// <summary>
        /// Maps the numeric id to a section name through GetClientSectionName and delegates to the
        /// string constructor.
        /// </summary>
        [Obsolete]
        public Client(int id, Backend backend)
            : this(SelectSystemHelper.GetClientSectionName(id), backend)
        {
        }

        public Backend Backend { get { return _backend; } }

        public string Name { get { return _name; } }

        public string Alias { get { return _alias; } }

        public int Id { get { return _id; } }

        public bool Hidden { get { return _hidden; } }

        public string Uri { get { return $"draderex://{Backend.Alias}/{Alias}/"; } }

        public Bitmap Image
        {
            get
            {
                // A separate flag is used instead of a null check, so a null result or a failed
                // load is attempted once and not retried on every access. After an exception the
                // flag is still set and _image keeps its previous value.
                if (!_imageLoaded)
                {
                    try
                    {
                        var section = SelectSystemHelper.GetClientSectionName(_id);
                        // When the icon cannot be turned into a bitmap (null result), the
                        // backend's image is used instead.
                        _image = SelectSystemHelper.GetBitmapFromIcon(
                            SelectSystemHelper.GetIcon(_backend.MandantIni, section, _backend.BinPath))
                            ?? _backend.Image;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                    _imageLoaded = true;
                }

                return _image;
            }
        }

        public string ImagePath
        {
            get
            {
                // Null means "not computed yet". If the backend's ImagePath is also null, the
                // lookup repeats on the next access.
                if (_imagePath == null)
                {
                    var section = SelectSystemHelper.GetClientSectionName(_id);
                    _imagePath = SelectSystemHelper.GetPrivateProfileString(section, "Icon", null, Backend.MandantIni);
                    if (!string.IsNullOrEmpty(_imagePath))
                    {
                        if (!Path.IsPathRooted(_imagePath))
                        {
                            // Relative Icon values are resolved against the backend's BinPath,
                            // e.g. "icons\a.ico" with BinPath "C:\sys\bin" gives
                            // "C:\sys\bin\icons\a.ico".
                            _imagePath = Path.Combine(Backend.BinPath, _imagePath);
                        }
                    }
                    else
                    {
                        _imagePath = Backend.ImagePath;
                    }
                }
                return _imagePath;
            }
        }

        public string GetParam(string subSectionName, string keyName, string defaultValue)
        {
            return GetParam(subSectionName, keyName, defaultValue, true);
        }

        /// <summary>
        /// With includeBackend, the backend's value becomes the default. The effective order is
        /// client section, then backend, then the caller's default. With includeBackend false, the
        /// backend is skipped.
        /// </summary>
        public string GetParam(string subSectionName, string keyName, string defaultValue, bool includeBackend)
        {
            if (includeBackend)
            {
                defaultValue = Backend.GetParam(subSectionName, keyName, defaultValue);
            }

            var section = SelectSystemHelper.GetClientSectionName(_id);
            // A sub-section is appended after a colon, so section "S" with subSectionName "Print"
            // reads "S:Print". A null or empty subSectionName uses the plain client section.
            section = string.IsNullOrEmpty(subSectionName) ? section : $"{section}:{subSectionName}";
            return SelectSystemHelper.GetPrivateProfileString(section,
                keyName,
                defaultValue,
                Backend.MandantIni);
        }

        public bool GetParamBool(string subSectionName, string keyName, bool defaultValue)
        {
            return GetParamBool(subSectionName, keyName, defaultValue, true);
        }

        /// <summary>
        /// Same layering as GetParam, using the boolean profile reader.
        /// </summary>
        public bool GetParamBool(string subSectionName, string keyName, bool defaultValue, bool includeBackend)
        {
            if (includeBackend)
            {
                defaultValue = Backend.GetParamBool(subSectionName, keyName, defaultValue);
            }

            var section = SelectSystemHelper.GetClientSectionName(_id);
            section = string.IsNullOrEmpty(subSectionName) ? section : $"{section}:{subSectionName}";
            return SelectSystemHelper.GetPrivateProfileBool(section,
                keyName,
                defaultValue,
                Backend.MandantIni);
        }

        /// <summary>
        /// Combines the id and the backend's hash with XOR; a null backend contributes nothing.
        /// </summary>
        public override int GetHashCode()
        {
            // Built only from the fields Equals compares, the backend and the id, so clients
            // that are equal under Equals hash alike.
            var hashCode = 0;
            hashCode ^= _id;
            if (_backend != null) hashCode ^= _backend.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Compares only Backend (with its == operator) and Id. Name, alias and hidden flag do not
        /// affect equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var client = obj as Client;
            return client != null && (Backend == client.Backend && Id == client.Id);
        }

        /// <summary>
        /// ReferenceEquals is used for the null checks so this operator does not call itself. Two
        /// nulls are equal and one null is unequal; otherwise Equals decides.
        /// </summary>
        public static bool operator ==(Client client1, Client client2)
        {
            if (ReferenceEquals(client1, null) && ReferenceEquals(client2, null))
            {
                return true;
            }
            if (ReferenceEquals(client1, null) || ReferenceEquals(client2, null))
            {
                return false;
            }
            return client1.Equals(client2);
        }

        public static bool operator !=(Client client1, Client client2)
        {
            if (ReferenceEquals(client1, null) && ReferenceEquals(client2, null))
            {
                return false;
            }
            if (ReferenceEquals(client1, null) || ReferenceEquals(client2, null))
            {
                return true;
            }
            return !client1.Equals(client2);
        }
    }
}
