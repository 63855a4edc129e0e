/*
 * Lists the device models known by name; BM47 is its only member.
 */
namespace SupportLib.Enums
{
    public enum DeviceNames
    {
        BM47
    }
}
