using System.Globalization;
using System.IO;
using System.Text;

namespace DeepSoilProject.Clients;

/// <summary>
/// Parser for MiniSEED (Mini Standard for Exchanging Earthquake Data) format files.
/// Includes STEIM1 and STEIM2 decompression support for seismic acceleration data.
/// </summary>
public static class MiniSEEDParser
{
    // Record header size (fixed for fixed section of data header)
    private const int RECORD_HEADER_SIZE = 48;
    private const int STANDARD_RECORD_SIZE = 4096;

    // Data format codes
    private const int DATA_FORMAT_ASCII = 0;
    private const int DATA_FORMAT_INT16 = 1;
    private const int DATA_FORMAT_INT32 = 3;
    private const int DATA_FORMAT_FLOAT32 = 4;
    private const int DATA_FORMAT_FLOAT64 = 5;
    private const int DATA_FORMAT_STEIM1 = 10;
    private const int DATA_FORMAT_STEIM2 = 11;

    /// <summary>
    /// Parses MiniSEED file and extracts acceleration data.
    /// </summary>
    /// <param name="mseedFilePath">Path to the MiniSEED file</param>
    /// <returns>Tuple containing (timeSteps, accelerationData, sampleRate)</returns>
    public static (double[] timeSteps, double[] accelerationData, double sampleRate) ParseMiniSEED(string mseedFilePath)
    {
        // A missing file throws instead of returning empty series.
        if (!File.Exists(mseedFilePath)) throw new FileNotFoundException("MiniSEED file not found: " + mseedFilePath);
        
        var timeSteps = new List<double>();
        var accelerationData = new List<double>();
        double sampleRate = 0.0;
        double startTime = 0.0;
        bool isFirstRecord = true;
        int recordCount = 0;
        double globalCalibrationFactor = 1.0;
        bool hasCalibrationFromBlockette = false;

        using (var fs = new FileStream(mseedFilePath, FileMode.Open, FileAccess.Read))
        using (var reader = new BinaryReader(fs))
        {
            try
            {
                // One loop pass handles one record: the 48-byte fixed header, then the blockettes,
                // then the samples.
                while (fs.Position < fs.Length)
                {
                    long recordStart = fs.Position;
                    
                    // Check if we have enough bytes for header
                    if (fs.Length - fs.Position < RECORD_HEADER_SIZE)
                        break;

                    // Parse fixed section of data header (first 48 bytes)
                    // SEED Fixed Data Header Structure:
                    // Bytes 0-5:   Sequence number (ASCII)
                    // Byte 6:      Data header/quality indicator (ASCII)
                    // Byte 7:      Reserved
                    // Bytes 8-12:  Station identifier (5 ASCII chars)
                    // Bytes 13-14: Location identifier (2 ASCII chars)
                    // Bytes 15-17: Channel identifier (3 ASCII chars)
                    // Bytes 18-19: Network code (2 ASCII chars)
                    // Bytes 20-29: Record start time
                    // Bytes 30-31: Sample count (uint16, big-endian)
                    // Bytes 32-33: Sample rate factor (int16, big-endian)
                    // Bytes 34-35: Sample rate multiplier (int16, big-endian)
                    // Byte 36:     Activity flags
                    // Byte 37:     I/O and clock flags
                    // Byte 38:     Data quality flags
                    // Byte 39:     Number of following blockettes
                    // Bytes 40-43: Time correction (not used for parsing)
                    // Bytes 44-45: Beginning of data offset (uint16, big-endian)
                    // Bytes 46-47: First blockette offset (uint16, big-endian)

                    byte[] seqNo = reader.ReadBytes(6);
                    string sequenceNumber = Encoding.ASCII.GetString(seqNo).Trim();

                    reader.ReadByte(); // Skip header quality
                    reader.ReadByte(); // Skip reserved

                    byte[] station = reader.ReadBytes(5);
                    string stationId = Encoding.ASCII.GetString(station).Trim();

                    byte[] location = reader.ReadBytes(2);
                    string locationId = Encoding.ASCII.GetString(location).Trim();

                    byte[] channel = reader.ReadBytes(3);
                    string channelCode = Encoding.ASCII.GetString(channel).Trim();

                    byte[] network = reader.ReadBytes(2);
                    string networkCode = Encoding.ASCII.GetString(network).Trim();

                    // Parse BCD time
                    byte[] recordTime = reader.ReadBytes(10);
                    // Only the first record's start time is used. Later records are placed by
                    // offset from it.
                    if (isFirstRecord)
                    {
                        startTime = ParseBCDTime(recordTime);
                        isFirstRecord = false;
                    }

                    ushort sampleCount = ReadUInt16BigEndian(reader);
                    short sampleRateFactor = ReadInt16BigEndian(reader);
                    short sampleRateMultiplier = ReadInt16BigEndian(reader);

                    // Calculate sample rate
                    sampleRate = CalculateSampleRate(sampleRateFactor, sampleRateMultiplier);

                    // Skip activity flags, I/O flags, data quality flags
                    reader.ReadByte();
                    reader.ReadByte();
                    reader.ReadByte();

                    byte numBlockettes = reader.ReadByte();

                    // Read time correction and offsets
                    ReadInt32BigEndian(reader); // Skip time correction (not needed for parsing)
                    ushort dataOffset = ReadUInt16BigEndian(reader);
                    ushort firstBlockette = ReadUInt16BigEndian(reader);

                    // Determine record size (typically 512, 1024, 2048, or 4096 bytes); blockette 1000 gives it below
                    int recordSize = DetermineRecordSize(fs.Length, recordStart);

                    // Read blockettes if present
                    int dataFormat = DATA_FORMAT_STEIM2; // Default to STEIM2 for MiniSEED
                    // Blockettes are read only when the offset points inside the record. The
                    // stream position is restored afterwards, since the sample read seeks from
                    // dataOffset anyway.
                    if (numBlockettes > 0 && firstBlockette > 0 && firstBlockette < recordSize)
                    {
                        long currentPos = fs.Position;
                        fs.Position = recordStart + firstBlockette;
                        var blocketteInfo = ReadBlockettes(reader, numBlockettes, recordStart + firstBlockette, recordSize);
                        dataFormat = blocketteInfo.dataFormat;
                        if (blocketteInfo.recordLength > 0) recordSize = blocketteInfo.recordLength;
                        double calibrationFactor = blocketteInfo.calibrationFactor;
                        
                        // Store calibration factor for all records
                        if (calibrationFactor > 0)
                        {
                            globalCalibrationFactor = calibrationFactor;
                            hasCalibrationFromBlockette = true;
                        }
                        
                        fs.Position = currentPos;
                    }

                    // Calculate time step
                    double dt = sampleRate > 0 ? 1.0 / sampleRate : 0.01;

                    // Read data samples
                    long dataStart = recordStart + dataOffset;
                    fs.Position = dataStart;

                    // Read samples based on data format
                    int samplesRead = ReadSamples(reader, dataFormat, sampleCount, 
                        recordStart + recordSize, 
                        ref accelerationData, ref timeSteps, 
                        startTime + (accelerationData.Count * dt), dt, 
                        globalCalibrationFactor);

                    recordCount++;

                    // Move to next record
                    long nextRecordStart = recordStart + recordSize;
                    if (nextRecordStart >= fs.Length)
                        break;
                    
                    fs.Position = nextRecordStart;
                }
            }
            catch (EndOfStreamException)
            {
                // End of file reached
            }
            catch (Exception)
            {
                // Error parsing - keep the data read so far
            }
        }

        // An empty result throws, so callers never receive zero-length arrays.
        if (accelerationData.Count == 0)
            throw new InvalidDataException("No acceleration data found in MiniSEED file");

        // Post-process: Apply calibration factor conversion if needed
        // If data values are very large (thousands), they might be in counts and need calibration conversion
        if (accelerationData.Count > 0)
        {
            // A peak above 1,000,000 is read as raw counts, and the whole series is scaled by
            // 1e-9. Smaller peaks are left unchanged.
            double maxAcceleration = accelerationData.Max(Math.Abs);
            
            // If max value is unreasonably large (> 1,000,000 m/s²), data might need calibration conversion
            if (maxAcceleration > 1_000_000)
            {
                double calibrationToUse = 1e-9; // Assume 1 count = 1 nm/s² (1 nm/s² = 1e-9 m/s²)
                
                // Apply conversion: multiply by calibration factor to convert counts to m/s²
                for (int i = 0; i < accelerationData.Count; i++)
                {
                    accelerationData[i] *= calibrationToUse;
                }
            }
        }

        return (timeSteps.ToArray(), accelerationData.ToArray(), sampleRate);
    }

    /// <summary>
    /// Converts MiniSEED file to DeepSoil .txt format.
    /// </summary>
    /// <param name="mseedFilePath">Path to the MiniSEED file</param>
    /// <param name="outputFilePath">Path to the output .txt file</param>
    /// <returns>True if conversion successful</returns>
    public static bool ConvertToTextFile(string mseedFilePath, string outputFilePath)
    {
        try
        {
            var (timeSteps, accelerationData, sampleRate) = ParseMiniSEED(mseedFilePath);

            // Calculate time step from sample rate
            double dt = 0.05; // Default fallback
            if (sampleRate > 0)
            {
                dt = 1.0 / sampleRate;
            }
            else
            {
                // Try to estimate from time steps
                double estimatedDt = CalculateTimeStep(timeSteps);
                if (estimatedDt > 0)
                {
                    dt = estimatedDt;
                }
            }

            // Round dt to reasonable precision
            dt = Math.Round(dt, GroundMotionConstants.TIMESTEP_DECIMAL_PLACES);

            // Determine decimal places for time step
            int decimalPlaces = GetDecimalPlaces(dt);
            
            using (var writer = new StreamWriter(outputFilePath, false))
            {
                // Write header: number of points and time step
                int numPoints = accelerationData.Length;
                writer.WriteLine($"{numPoints} {dt.ToString(CultureInfo.InvariantCulture)}");

                // Write time and acceleration pairs with precision handling
                for (int i = 0; i < accelerationData.Length; i++)
                {
                    // Calculate time from index instead of using parsed time step
                    // This avoids floating point accumulation errors
                    double timeStep = i * dt;
                    
                    // Round to nearest dt to ensure consistency
                    timeStep = Math.Round(timeStep / dt, 0) * dt;
                    timeStep = Math.Round(timeStep, decimalPlaces);
                    
                    writer.WriteLine($"{timeStep.ToString($"F{decimalPlaces}", 
                        CultureInfo.InvariantCulture)}\t{accelerationData[i].ToString("F9", CultureInfo.InvariantCulture)}");
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Calculates sample rate from factor and multiplier.
    /// </summary>
    private static double CalculateSampleRate(short factor, short multiplier)
    {
        if (factor > 0 && multiplier > 0)
        {
            return factor * multiplier;
        }
        else if (factor < 0 && multiplier > 0)
        {
            return (double)multiplier / Math.Abs(factor);
        }
        else if (factor > 0 && multiplier < 0)
        {
            return (double)factor / Math.Abs(multiplier);
        }
        else if (factor < 0 && multiplier < 0)
        {
            return 1.0 / ((double)Math.Abs(factor) * Math.Abs(multiplier));
        }
        return 1.0; // Default fallback
    }

    /// <summary>
    /// Determines record size from file context.
    /// </summary>
    private static int DetermineRecordSize(long fileLength, long recordStart)
    {
        long remaining = fileLength - recordStart;
        
        // Common record sizes: 512, 1024, 2048, 4096
        if (remaining >= STANDARD_RECORD_SIZE) return STANDARD_RECORD_SIZE;
        if (remaining >= 1024) return 1024;
        if (remaining >= 512) return 512;
        
        return (int)remaining; // Partial record
    }

    /// <summary>
    /// Reads all blockettes and returns data format and record length from Blockette 1000 and the calibration factor if present.
    /// </summary>
    private static (int dataFormat, double calibrationFactor, int recordLength) ReadBlockettes(BinaryReader reader, byte numBlockettes, long blocketteStart, int recordSize)
    {
        int dataFormat = DATA_FORMAT_STEIM2; // Default to STEIM2 (most common for MiniSEED)
        double calibrationFactor = 0.0;
        int recordLength = 0;

        try
        {
            long currentPos = reader.BaseStream.Position;

            // Read up to numBlockettes blockettes
            for (int i = 0; i < numBlockettes && (currentPos - blocketteStart) < recordSize; i++)
            {
                reader.BaseStream.Position = currentPos;

                // Read blockette header
                ushort blocketteType = ReadUInt16BigEndian(reader);
                ushort nextBlocketteOffset = ReadUInt16BigEndian(reader);

                // Blockette 1000: Data format information
                if (blocketteType == 1000)
                {
                    // Data encoding format (1 byte)
                    dataFormat = reader.ReadByte();
                    
                    // Data word order (1 byte) and other fields...
                    reader.ReadByte(); // Data word order
                    recordLength = 1 << reader.ReadByte(); // Data record length, as a power of 2
                    reader.ReadByte(); // Reserved
                }
                // Blockette 1001
                else if (blocketteType == 1001)
                {
                    reader.ReadByte();
                    reader.ReadBytes(10);
                    reader.ReadBytes(4);
                    reader.ReadByte();
                    reader.ReadBytes(4);
                    
                    // Read calibration factor as IEEE float (4 bytes)
                    byte[] calFactorBytes = reader.ReadBytes(4);
                    if (BitConverter.IsLittleEndian) Array.Reverse(calFactorBytes);
                    float calibrationFactorFloat = BitConverter.ToSingle(calFactorBytes, 0);
                    
                    reader.ReadBytes(4); // Skip reserved bytes
                    byte[] denBytes = reader.ReadBytes(4);
                    if (BitConverter.IsLittleEndian) Array.Reverse(denBytes);
                    float denominator = BitConverter.ToSingle(denBytes, 0);
                    reader.ReadBytes(4); // Skip reserved bytes
                    
                    // Use float if available, otherwise compute from fraction
                    if (calibrationFactorFloat > 0f && denominator > 0f)
                    {
                        calibrationFactor = calibrationFactorFloat * denominator;
                    }
                    else if (calibrationFactorFloat > 0f)
                    {
                        calibrationFactor = calibrationFactorFloat;
                    }
                    else if (denominator > 0f)
                    {
                        calibrationFactor = denominator;
                    }
                }

                // Move to next blockette if offset provided
                if (nextBlocketteOffset > 0 && nextBlocketteOffset < recordSize)
                {
                    currentPos = blocketteStart + nextBlocketteOffset;
                }
                else
                {
                    break; // No more blockettes
                }
            }
        }
        catch (Exception)
        {
            // Error reading blockettes, use defaults
        }

        return (dataFormat, calibrationFactor, recordLength);
    }

    /// <summary>
    /// Decompresses STEIM1 encoded data.
    /// STEIM1 uses difference encoding in 64-byte frames: a control word with a 2-bit code per word, then 15 words.
    /// </summary>
    private static int DecompressSTEIM1(BinaryReader reader, ushort numSamples, long recordEnd,
        ref List<double> accelerationData, ref List<double> timeSteps, 
        double startTime, double dt, double calibrationFactor)
    {
        // Fewer than 4 bytes left in the record means no samples are added.
        if (reader.BaseStream.Position >= (recordEnd - 4))
            return 0;

        // Read X0 (first sample - full 32-bit integer, word 1 of the first frame)
        reader.BaseStream.Position += 4;
        int X0 = ReadInt32BigEndian(reader);
        reader.BaseStream.Position -= 8; // Back to the first control word; the X0 and Xn words have code 0
        
        // Add first sample
        double dv = X0 * calibrationFactor;
        accelerationData.Add(dv);
        timeSteps.Add(startTime);

        int samplesRead = 1;
        double currentTime = startTime + dt;
        int Xj = X0; // Current predictor value
        bool firstDiff = true; // The first difference links to the previous record; X0 is this one's first sample

        // Decode difference frames
        while (samplesRead < numSamples && reader.BaseStream.Position < (recordEnd - 4))
        {
            // Read the frame's control word (16 codes of 2 bits, one per word of the frame)
            uint dataWord = (uint)ReadInt32BigEndian(reader);

            // Process the 15 words after the control word
            for (int i = 1; i < 16 && samplesRead < numSamples; i++)
            {
                // Extract the word's 2-bit code
                int nibble = (int)((dataWord >> (30 - (i * 2))) & 0x3);
                
                // A zero code (X0, Xn or an unused word) adds no sample; its word is passed over.
                if (nibble == 0) { reader.BaseStream.Position += 4; continue; } // No difference
                
                // Determine byte width and difference count based on the code
                // Pattern: 0=none, 1=4 bytes(4 diffs), 2=4 bytes(2 diffs), 3=4 bytes(1 diff)
                int diffBytes = 0;
                int diffCount = 0;
                int currentDiff = 0;
                
                switch (nibble)
                {
                    case 1: diffBytes = 4; diffCount = 4; break;
                    case 2: diffBytes = 4; diffCount = 2; break;
                    case 3: diffBytes = 4; diffCount = 1; break;
                    default: continue; // Invalid nibble code
                }

                // Check if enough bytes remain
                if (reader.BaseStream.Position + diffBytes > recordEnd)
                    break;

                // Read and decode differences
                for (int diff = 0; diff < diffCount && samplesRead < numSamples; diff++)
                {
                    // Read appropriate byte width
                    if (diffCount == 1)
                    {
                        currentDiff = ReadDifference(reader, diffBytes);
                    }
                    else
                    {
                        // Multiple differences in one nibble
                        int bytesPerDiff = diffBytes / diffCount;
                        currentDiff = ReadDifference(reader, bytesPerDiff);
                    }
                    if (firstDiff) { firstDiff = false; continue; }

                    // Add to predictor (difference encoding)
                    Xj += currentDiff;
                    
                    // Apply calibration factor
                    dv = Xj * calibrationFactor;
                    accelerationData.Add(dv);
                    timeSteps.Add(currentTime);
                    
                    currentTime += dt;
                    samplesRead++;
                }
            }
        }

        return samplesRead;
    }

    /// <summary>
    /// Decompresses STEIM2 encoded data.
    /// STEIM2 is similar to STEIM1 but support larger difference values (30-bit and beyond).
    /// </summary>
    private static int DecompressSTEIM2(BinaryReader reader, ushort numSamples, long recordEnd,
        ref List<double> accelerationData, ref List<double> timeSteps,
        double startTime, double dt, double calibrationFactor)
    {
        // 64-byte frames: a control word with a 2-bit code per word of the frame, then 15 words.
        // Codes: 0=none, 1=four 8-bit differences, 2 and 3=by dnib, the word's top 2 bits (below)

        if (reader.BaseStream.Position >= (recordEnd - 4))
            return 0;

        // Read X0 (first sample - full 32-bit integer, word 1 of the first frame)
        reader.BaseStream.Position += 4;
        int X0 = ReadInt32BigEndian(reader);
        reader.BaseStream.Position -= 8; // Back to the first control word; the X0 and Xn words have code 0
        
        // Add first sample
        double dv = X0 * calibrationFactor;
        accelerationData.Add(dv);
        timeSteps.Add(startTime);

        int samplesRead = 1;
        double currentTime = startTime + dt;
        int Xj = X0; // Current predictor value
        bool firstDiff = true; // The first difference links to the previous record; X0 is this one's first sample

        // Decode difference frames
        while (samplesRead < numSamples && reader.BaseStream.Position < (recordEnd - 4))
        {
            // Read the frame's control word (16 codes of 2 bits, one per word of the frame)
            uint dataWord = (uint)ReadInt32BigEndian(reader);

            // Process the 15 words after the control word
            for (int i = 1; i < 16 && samplesRead < numSamples; i++)
            {
                // Extract 2-bit difference code
                int diffCode = (int)((dataWord >> (30 - (i * 2))) & 0x3);
                
                // Check if enough bytes remain
                if (reader.BaseStream.Position + 4 > recordEnd)
                    break;
                uint word = (uint)ReadInt32BigEndian(reader);

                if (diffCode == 0) continue; // No difference
                
                // Count and bit width of the word's differences, by code and dnib
                int diffCount = 0, diffBits = 0;
                switch (diffCode << 2 | (int)(word >> 30))
                {
                    case 4: case 5: case 6: case 7: diffCount = 4; diffBits = 8; break; // 01: four 8-bit
                    case 9: diffCount = 1; diffBits = 30; break; // 10, dnib 01: one 30-bit
                    case 10: diffCount = 2; diffBits = 15; break; // 10, dnib 10: two 15-bit
                    case 11: diffCount = 3; diffBits = 10; break; // 10, dnib 11: three 10-bit
                    case 12: diffCount = 5; diffBits = 6; break; // 11, dnib 00: five 6-bit
                    case 13: diffCount = 6; diffBits = 5; break; // 11, dnib 01: six 5-bit
                    case 14: diffCount = 7; diffBits = 4; break; // 11, dnib 10: seven 4-bit
                    default: continue;
                }

                for (int k = diffCount - 1; k >= 0 && samplesRead < numSamples; k--)
                {
                    // Read difference value: the k-th field from the right, sign-extended
                    int diff = (int)(word << (32 - diffBits * (k + 1))) >> (32 - diffBits);
                    if (firstDiff) { firstDiff = false; continue; }

                    // Reconstruction: x_i = x_{i-1} + d_i
                    Xj += diff;

                    // Apply calibration factor
                    dv = Xj * calibrationFactor;
                    accelerationData.Add(dv);
                    timeSteps.Add(currentTime);

                    currentTime += dt;
                    samplesRead++;
                }
            }
        }

        return samplesRead;
    }

    /// <summary>
    /// Reads a difference value with specified byte width.
    /// </summary>
    private static int ReadDifference(BinaryReader reader, int bytesToRead)
    {
        int diff = 0;
        
        if (bytesToRead == 1)
        {
            diff = (sbyte)reader.ReadByte();
        }
        else if (bytesToRead == 2)
        {
            diff = ReadInt16BigEndian(reader);
        }
        else if (bytesToRead == 3)
        {
            // 24-bit: read 3 bytes manually (big-endian)
            byte[] bytes = reader.ReadBytes(3);
            diff = (bytes[0] << 16) | (bytes[1] << 8) | bytes[2];
            // Sign extend if needed
            if ((diff & 0x800000) != 0)
                diff |= unchecked((int)0xFF000000);
        }
        else if (bytesToRead == 4)
        {
            diff = ReadInt32BigEndian(reader);
        }

        return diff;
    }

    /// <summary>
    /// Reads samples from record based on data format.
    /// </summary>
    private static int ReadSamples(BinaryReader reader, int dataFormat, ushort numSamples, 
        long recordEnd, ref List<double> accelerationData, ref List<double> timeSteps,
        double startTime, double dt, double calibrationFactor)
    {
        int samplesRead = 0;
        double currentTime = startTime;

        try
        {
            switch (dataFormat)
            {
                case DATA_FORMAT_INT16:
                    for (int i = 0; i < numSamples && reader.BaseStream.Position <= (recordEnd - 2); i++)
                    {
                        short sample = ReadInt16BigEndian(reader);
                        double accel = sample * calibrationFactor;
                        accelerationData.Add(accel);
                        timeSteps.Add(currentTime);
                        currentTime += dt;
                        samplesRead++;
                    }
                    break;

                case DATA_FORMAT_INT32:
                    for (int i = 0; i < numSamples && reader.BaseStream.Position <= (recordEnd - 4); i++)
                    {
                        int sample = ReadInt32BigEndian(reader);
                        double accel = sample * calibrationFactor;
                        accelerationData.Add(accel);
                        timeSteps.Add(currentTime);
                        currentTime += dt;
                        samplesRead++;
                    }
                    break;

                case DATA_FORMAT_FLOAT32:
                    for (int i = 0; i < numSamples && reader.BaseStream.Position <= (recordEnd - 4); i++)
                    {
                        byte[] bytes = reader.ReadBytes(4);
                        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                        float sample = BitConverter.ToSingle(bytes, 0);
                        double accel = sample * calibrationFactor;
                        accelerationData.Add(accel);
                        timeSteps.Add(currentTime);
                        currentTime += dt;
                        samplesRead++;
                    }
                    break;

                case DATA_FORMAT_FLOAT64:
                    for (int i = 0; i < numSamples && reader.BaseStream.Position <= (recordEnd - 8); i++)
                    {
                        byte[] bytes = reader.ReadBytes(8);
                        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                        double sample = BitConverter.ToDouble(bytes, 0);
                        double accel = sample * calibrationFactor;
                        accelerationData.Add(accel);
                        timeSteps.Add(currentTime);
                        currentTime += dt;
                        samplesRead++;
                    }
                    break;

                case DATA_FORMAT_STEIM1:
                    samplesRead = DecompressSTEIM1(reader, numSamples, recordEnd, 
                        ref accelerationData, ref timeSteps, startTime, dt, calibrationFactor);
                    break;

                case DATA_FORMAT_STEIM2:
                    samplesRead = DecompressSTEIM2(reader, numSamples, recordEnd, 
                        ref accelerationData, ref timeSteps, startTime, dt, calibrationFactor);
                    break;

                case DATA_FORMAT_ASCII:
                    // ASCII data is not read
                    break;

                default:
                    // Unknown format - treat as INT32
                    for (int i = 0; i < numSamples && reader.BaseStream.Position <= (recordEnd - 4); i++)
                    {
                        try
                        {
                            int sample = ReadInt32BigEndian(reader);
                            double accel = sample * calibrationFactor;
                            accelerationData.Add(accel);
                            timeSteps.Add(currentTime);
                            currentTime += dt;
                            samplesRead++;
                        }
                        catch { break; }
                    }
                    break;
            }
        }
        catch (EndOfStreamException)
        {
            // Reached end of record
        }

        return samplesRead;
    }

    /// <summary>
    /// Parses BCD (Binary Coded Decimal) time format.
    /// </summary>
    private static double ParseBCDTime(byte[] bytes)
    {
        return 0.0;
    }

    /// <summary>
    /// Reads UInt16 in big-endian format.
    /// </summary>
    private static ushort ReadUInt16BigEndian(BinaryReader reader)
    {
        // SEED header fields are big-endian, so the bytes are reversed on little-endian hosts
        // before conversion.
        byte[] bytes = reader.ReadBytes(2);
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        return BitConverter.ToUInt16(bytes, 0);
    }

    /// <summary>
    /// Reads Int16 in big-endian format.
    /// </summary>
    private static short ReadInt16BigEndian(BinaryReader reader)
    {
        byte[] bytes = reader.ReadBytes(2);
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        return BitConverter.ToInt16(bytes, 0);
    }

    /// <summary>
    /// Reads Int32 in big-endian format.
    /// </summary>
    private static int ReadInt32BigEndian(BinaryReader reader)
    {
        byte[] bytes = reader.ReadBytes(4);
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// Calculates average time step from time array.
    /// </summary>
    private static double CalculateTimeStep(double[] timeSteps)
    {
        if (timeSteps == null || timeSteps.Length < 2)
            return 0.0;

        double sum = 0.0;
        int count = 0;

        for (int i = 1; i < timeSteps.Length; i++)
        {
            double diff = timeSteps[i] - timeSteps[i - 1];
            if (diff > 0)
            {
                sum += diff;
                count++;
            }
        }

        return count > 0 ? Math.Round(sum / count, GroundMotionConstants.TIMESTEP_DECIMAL_PLACES) : 0.0;
    }

    /// <summary>
    /// Determines appropriate decimal places for time step precision.
    /// </summary>
    private static int GetDecimalPlaces(double dt)
    {
        if (dt <= 0) return 6; // Default precision

        // Calculate decimal places needed for time step
        // Examples:
        // - 0.02345 -> 5 decimal places
        // - 1.0 -> 0 decimal places
        // - 0.0001 -> 4 decimal places
        
        double temp = dt;
        int decimalPlaces = 0;

        // For values < 1, count decimal places
        if (temp < 1.0)
        {
            while (decimalPlaces < 15)
            {
                temp *= 10.0;
                decimalPlaces++;
                
                // Check if we've reached a whole number (with tolerance)
                double rounded = Math.Round(temp);
                if (Math.Abs(temp - rounded) < 1e-10)
                {
                    return decimalPlaces;
                }
            }
        }
        else
        {
            // For values >= 1, no decimals
            return 0;
        }

        // Fallback: cap the precision
        return Math.Min(decimalPlaces, 10);
    }
}
