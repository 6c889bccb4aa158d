namespace DeepSoilProject.ComputeFileWriter
{
    public static class ExternalTimeHistoryLabelResolver
    {
        /// <summary>
        /// This name is fixed: every external time history is written under it, whatever the source
        /// file was called.
        /// </summary>
        private const string externalDataFileName = "DEEPSOILACCELINPUT.TXT";

        /// <summary>
        /// Resolves the external data file name.
        /// </summary>
        /// <returns>The fixed external data file name.</returns>
        public static string GetExternalDataFileName()
        {
            return externalDataFileName;
        }
    }
}
