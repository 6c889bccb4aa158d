namespace DeepSoilProject
{
    /// <summary>
    /// Enumerator for the different access methods for the ground motion databases.
    /// </summary>
    public enum eDatabaseAccessMethod
    {
        /// <summary>
        /// The credentials that a database needs before it can be accessed.
        /// </summary>
        None = 0,

        UsernameOnly = 1,

        UsernamePassword = 2,
    }
}
