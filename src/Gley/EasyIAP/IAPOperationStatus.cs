/*
 * Gives the two outcomes an in-app purchase operation can report.
 */
namespace Gley.EasyIAP
{
    public enum IAPOperationStatus
    {
        Success,
        Fail,
    }
}
