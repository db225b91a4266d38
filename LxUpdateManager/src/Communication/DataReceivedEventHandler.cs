/*
 * Declares the callback signature that delivers DataReceivedEventArgs to subscribers.
 */
namespace Tallatix.InternetUpdate.Communication
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
