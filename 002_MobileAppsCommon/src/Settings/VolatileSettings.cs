namespace MobileApps.Common.Settings
{
    /// <summary>
    /// This class is used to store and retrieve all volatile settings - settings, which are just stored in-memory (i.e. which do not get persisted to harddisk).
    /// In contrast to the <see cref="SharedApplicationSettings"/> class, the settings configured through this class will reside only in memory - 
    /// meaning that these settings will get lost when the application gets terminated.
    /// </summary>
    public class VolatileSettings
    {

        /// <summary>
        /// Gets or sets the password hashed.
        /// </summary>
        /// <value>The password hashed.</value>
        public  string PasswordHashed { get; set; }


        /// <summary>
        /// Forgets all settings.
        /// </summary>
        public void ForgetSettings()
        {
            // The value lives only in this instance, so it is lost when the instance or the
            // process ends even without this call.
            PasswordHashed = null;
        }

    }
}
