/*
 * Checks whether a raw record file is supported and converts it into a list of motion file
 * strings.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IRawRecordParser
    {
        bool IsFileSupport(string filePath);
        List<string> ConvertToMotionFiles(string rawFilePath, MotionRequestInfo input);
    }
}
