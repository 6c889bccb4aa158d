namespace DeepSoilProject
{
    using LORRAVIA.CommonCode;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// A template class for saving preferences in the APP
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataContract]
    public abstract class Preferences<T> : IPreferences where T : Preferences<T>
    {
        [IgnoreDataMember] private readonly ISystemInformation systemInformation;

        [IgnoreDataMember] private readonly IAppInformation appInformation;

        //Where registry info is stored
        [IgnoreDataMember] private RegistryInfo registryInfo;

        /// <summary>
        /// The file path comes from the app's local data folder plus the given file name, and is
        /// fixed for the object's lifetime.
        /// </summary>
        protected Preferences(ISystemInformation systemInformation, string filenameWithoutPath)
        {
            this.systemInformation = systemInformation;
            this.appInformation = HelpCommands.GetApplicationInfo(systemInformation);
            registryInfo = new RegistryInfo(appInformation);
            PreferencesFileLocation = registryInfo?.LocalAppDataPath + @"\" + filenameWithoutPath;
        }

        /// <summary>
        /// Where these preferences are stored
        /// </summary>
        [IgnoreDataMember]
        public string PreferencesFileLocation { get; }

        [IgnoreDataMember]
        public string AppName => appInformation?.ProgramName;

        [IgnoreDataMember]
        public string AppVersion => appInformation?.Version;

        /// <summary>
        /// Deserialize, replacing current preferences model, using preferences at default location
        /// </summary>
        public void LoadPreferences()
        {
            LoadPreferences(PreferencesFileLocation);
        }

        /// <summary>
        /// Using defined lcoation, deserialize the file into the preferences
        /// </summary>
        /// <param name="fileLocation"></param>
        public void LoadPreferences(string fileLocation)
        {
            //If the file exists, load it in.
            if (!string.IsNullOrEmpty(fileLocation) && File.Exists(fileLocation))
            {
                try
                {
                    // Deserialize closes this stream on success and on failure, so no using block
                    // is needed here.
                    var readStream = new FileStream(fileLocation, FileMode.Open);
                    var pref = Deserialize(readStream);
                    // A failed read returns null, and copyProperties then ignores it, keeping the
                    // defaults.
                    copyProperties(pref);
                }
                catch
                {
                    //Behavior for file not existing, problem in file?  Then just
                    //leave the default standard.
                }
            }
        }

        /// <summary>
        /// To save the preferences to default file location
        /// </summary>
        public void SavePreferences()
        {
            if (PreferencesFileLocation != null)
                SavePreferences(PreferencesFileLocation);
        }

        /// <summary>
        /// To save the preferences to a file location
        /// </summary>
        /// <param name="fileLocation"></param>
        public void SavePreferences(string fileLocation)
        {
            // Kept outside the try so the finally block can close it when serialization throws
            // partway through.
            FileStream writeStream = null;
            try
            {
                // Creating the folder first lets the first save succeed on a new machine.
                var loc = Path.GetDirectoryName(fileLocation);
                if (loc != null)
                {
                    Directory.CreateDirectory(loc);
                    // FileMode.Create truncates any existing file, so a failed write can leave it
                    // empty or partly written.
                    writeStream = new FileStream(fileLocation, FileMode.Create);
                    // Serialize catches its own errors and returns false, and that result is
                    // ignored here.
                    Serialize((T)this, writeStream);
                    writeStream.Close();
                }
            }
            catch
            {
                //Behavior for file not existing, problem in file?  Then just
                //leave the default standard.
            }
            finally
            {
                if (writeStream != null)
                    writeStream.Close();
            }
        }

        public static bool Serialize(T data, Stream stream)
        {
            try
            {
                var dataContract = new DataContractSerializerSettings();
                var serializer = new DataContractSerializer(typeof(T), dataContract);
                serializer.WriteObject(stream, data);
                // Rewinds so a caller holding a memory stream can read the result straight away; a
                // stream that cannot seek throws here and returns false.
                stream.Position = 0;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static T Deserialize(Stream stream, DataContractSerializerSettings settings = null)
        {
            DataContractSerializer reader = settings != null
                ? new DataContractSerializer(typeof(T), settings)
                : new DataContractSerializer(typeof(T));

            // Lifts the array limit so long lists are not refused by the default reader quotas.
            var quota = new XmlDictionaryReaderQuotas() { MaxArrayLength = int.MaxValue };
            XmlDictionaryReader jsonReader = XmlDictionaryReader.CreateTextReader(stream, quota);
            try
            {
                // Any error, such as a bad format, is caught and turned into null rather than
                // thrown.
                var data = reader.ReadObject(jsonReader);

                jsonReader.Close();
                stream.Close();
                return (T)data;
            }
            catch
            {
                //returning default T as deserialization failed
                //most likely because file does not exist
                jsonReader.Close();
                stream.Close();
                return default(T);
            }
        }

        /// <summary>
        /// Must override to properly copy properties from the loaded file into the current object.
        /// </summary>
        /// <param name="other"></param>
        protected abstract void copyProperties(T other);
    }
}
