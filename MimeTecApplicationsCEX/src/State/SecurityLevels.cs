namespace MimeTec.Applications.CEX.State
{
    /// <summary>The security presets the wizard offers</summary>
    public enum SecurityLevels
    {
        /// <summary>Login and encryption of the program's own files off; the settings' defaults</summary>
        Low,
        /// <summary>Login on, profiles, settings and logs encrypted, keys erased</summary>
        Medium,
        /// <summary>Everything of Medium, with probe detection and erasing on failed login</summary>
        High
    }
}
