/*
 * Turns a user-defined soil model path into the model type, module name and DLL path labels of the
 * compute file. Each public method trims the path and throws ArgumentException on null or
 * whitespace, then branches on whether it ends in ".py", ignoring case. A Python script gives
 * USER_PYTHON, its file name as the module, and a fixed DLL in the application base directory. Any
 * other path gives USER, an empty module name, and the path itself.
 */
using System;
using System.IO;

namespace DeepSoilProject.ComputeFileWriter
{
    public static class UserDefinedModelLabelResolver
    {
        private const string PythonFileExtension = "py";
        private const string PythonDLLFileName = "dspy64.dll";
        const char SpaceReplacement = '?';
        const char ColonReplacement = '>';

        public static string GetUserDefinedModelTypeLabel(string dllPath)
        {
            string sanitizedDLLPath = SanitizeDLLPath(dllPath);

            // Checks the suffix only, so "model.PY" counts as Python and "model.py.dll" does not.
            if (!IsUserDefinedModelPythonFile(sanitizedDLLPath))
            {
                return SoilModelType.UserDefined.FileString;
            }
            else
            {
                return SoilModelType.UserDefinedPython.FileString;
            }
        }

        public static string GetUserDefinedModelModuleNameLabel(string dllPath)
        {
            string sanitizedDLLPath = SanitizeDLLPath(dllPath);

            if (!IsUserDefinedModelPythonFile(sanitizedDLLPath))
            {
                return string.Empty;
            }

            // For "C:\models\soil.py" this yields "soil".
            return Path.GetFileNameWithoutExtension(sanitizedDLLPath);
        }

        public static string GetUserDefinedModelDLLPathLabel(string dllPath)
        {
            string sanitized = SanitizeDLLPath(dllPath);
            string canonicalPath = IsUserDefinedModelPythonFile(sanitized)
                ? GetPythonDllPath()
                : sanitized;

            // The rewrite applies to both branches, so the base-directory path is rewritten too.
            return FormatPathForLegacySystems(canonicalPath);
        }

        public static bool IsUserDefinedModelPythonFile(string dllPath)
        {
            return SanitizeDLLPath(dllPath).EndsWith("." + PythonFileExtension, StringComparison.OrdinalIgnoreCase);
        }

        private static string SanitizeDLLPath(string dllPath, string paramName = "")
        {
            if (string.IsNullOrWhiteSpace(dllPath))
            {
                throw new ArgumentException("DLL path cannot be null or whitespace", paramName);
            }

            return dllPath.Trim();
        }

        private static string GetPythonDllPath()
        {
            // With no base directory the result is just the bare DLL file name.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory ?? string.Empty;
            string fileName = Path.GetFileName(PythonDLLFileName);
            return Path.Combine(baseDirectory, fileName);
        }

        private static string FormatPathForLegacySystems(string path)
        {
            // For example "C:\My Models\m.dll" becomes "C>\My?Models\m.dll".
            return path.Replace(' ', SpaceReplacement)
                       .Replace(':', ColonReplacement);
        }
    }
}
