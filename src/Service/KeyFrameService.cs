/*
 * Declares the lookup of a key-frame source string by MusId.
 */
namespace WELMETIA.Service
{
    public interface KeyFrameService
    {
        string getKeyFrameSourceByMusId(string MusId);
    }
}
