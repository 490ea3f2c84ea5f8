/*
 * Four states, Available through Unpublished, numbered 0 to 3.
 */
namespace Ext_Upgrade
{
    public enum Status
    {
        Available = 0,
        Published,
        Installed,
        Unpublished
    }
}
