/*
 * Declares PickerRenderer, a public class with no members, so it adds no behaviour.
 */
namespace BraroFen.DroidTALVIVEL
{
    public class PickerRenderer
    {
    }
}
