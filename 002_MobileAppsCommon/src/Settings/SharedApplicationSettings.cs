using Xamarin.Essentials;

namespace MobileApps.Common.Settings
{
    /// <summary>
    /// This class is used to store and retrieve application settings - i.e. settings values, which depend on the currently logged in user. 
    /// Since application settings values are stored in a shared preferences file, all mobile apps share setting values - meaning the configuration of app1, is also accessible/visible by app2. 
    /// This behavior is by intention and has been chosen in order to make the user experience of the RSB mobile world more smooth - in other words: user changes in one app also apply to all other apps.
    /// </summary>
    public class SharedApplicationSettings
    {
        private readonly string _appSettingsFileName;

        /// <summary>
        /// Creates a new instance of class <see cref="SharedApplicationSettings"/>.
        /// </summary>
        public SharedApplicationSettings()
        {
            // All apps using this class read and write the same preferences file name, which is
            // what makes these settings shared between them.
            _appSettingsFileName = "Appsettings.selralin.MobileApps";

            // The default is written only while no app has stored an endpoint in the shared file.
            MobileWebserviceEndpoint = MobileWebserviceEndpoint ?? "http://localhost:4715";
        }

        /// <summary>
        /// Gets or sets the web service endpoint, i.e. the resource url where the RSB mobile web services can be accessed/browsed/connected to. 
        /// </summary>
        public string MobileWebserviceEndpoint
        {
            get { return Preferences.Get(nameof(MobileWebserviceEndpoint), null, _appSettingsFileName); }
            set
            {
                // Blank input deletes the key, so the getter then returns null rather than an
                // empty string.
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(MobileWebserviceEndpoint), _appSettingsFileName);
                }
                else
                {
                    Preferences.Set(nameof(MobileWebserviceEndpoint), value, _appSettingsFileName);
                }
            }
        }


        /// <summary>
        /// Gets or sets the tid (technical identifier) within the RSB mobile validation platform.
        /// </summary>
        public string UserId
        {
            get { return Preferences.Get(nameof(UserId), null, _appSettingsFileName); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(UserId), _appSettingsFileName);
                }
                else
                {
                    Preferences.Set(nameof(UserId), value, _appSettingsFileName);
                }
            }
        }


        /// <summary>
        /// Gets or sets the default branch number, assigned to the logged in user.
        /// </summary>
        public int BranchNumber
        {
            // Returns -1 when nothing is stored; callers can treat any value of zero or less as
            // "no branch".
            get { return Preferences.Get(nameof(BranchNumber), -1, _appSettingsFileName); }
            set
            {
                // Zero and negative numbers are never stored; for example, setting 0 removes the
                // key and the getter then yields -1.
                if (value <= 0)
                {
                    Preferences.Remove(nameof(BranchNumber), _appSettingsFileName);
                }
                else
                {
                    Preferences.Set(nameof(BranchNumber), value, _appSettingsFileName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default branch name, assigned to the logged in user.
        /// </summary>
        public string BranchName
        {
            // Blank input deletes the key, so an unset branch name reads as null.
            get { return Preferences.Get(nameof(BranchName), null, _appSettingsFileName); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(BranchName), _appSettingsFileName);
                }
                else
                {
                    Preferences.Set(nameof(BranchName), value, _appSettingsFileName);
                }
            }
        }



        /// <summary>
        /// Gets or sets the default workplace (within configured default branch).
        /// </summary>
        public string Workplace
        {
            // Blank input deletes the key, so an unset workplace reads as null.
            get { return Preferences.Get(nameof(Workplace), null, _appSettingsFileName); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(Workplace), _appSettingsFileName);
                }
                else
                {
                    Preferences.Set(nameof(Workplace), value, _appSettingsFileName);
                }
            }
        }



        /// <summary>
        /// Resets all applications (shared) settings - the user may have to reconfigure them in order to be able to successfuly log into system (and HCS/HSM web portal) again.
        /// </summary>
        public void Reset()
        {
            // Clearing here removes the endpoint for all apps sharing the file; a new instance
            // writes the default endpoint back on construction.
            MobileWebserviceEndpoint = null;
            UserId = null;
            // Any value of zero or less removes the stored branch number.
            BranchNumber = -1;
            BranchName = null;
            Workplace = null;
        }

        /// <summary>
        /// Resets  logged in user, i.e. the user id.
        /// </summary>
        public void ResetUser()
        {
            // Only the user id is removed; endpoint, branch and workplace remain for the next
            // login.
            UserId = null;
        }
    }
}
