namespace WcfSolvalioLibrary.podinfo
{
    // one extra service item of a Pro#, as the phone answers it: the item id and its value
    public class ExtraItemDataObj : WcfSolvalioLibrary.order.OrdExtrSvcDataObject
    {
    }
}
