/*
 * Declares an empty public class with no fields, properties or methods.
 */
namespace WcfSolvalioLibrary.ordersubmit
{
    public class ItemListObject
    {
    }
}
