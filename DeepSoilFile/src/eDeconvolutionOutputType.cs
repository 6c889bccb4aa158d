/*
 * Outcrop is 0, so it is the default value.
 */
namespace DeepSoilFile
{
    public enum eDeconvolutionOutputType
    {
        Outcrop=0,
        Within=1
    }
}
