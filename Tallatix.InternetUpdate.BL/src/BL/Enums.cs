/*
 * Declares enumerations backed by int for server source, startup mode, target group, tracking
 * event and update page, with explicit values so that stored numbers don't depend on member order.
 */
namespace Tallatix.InternetUpdate.BL
{
    public enum ServerSource : int
    {
        Legacy = 0,
        Cloud = 1,
        Other = 2
    }

    public enum StartupMode : int
    {
        Default = 0,
        Silent = 1,
        NonSilent = 2
    }

    public enum TargetGroupEnum : int
    {
        /// <summary>
        /// All is zero, so a TargetGroupEnum field that was never assigned reads as All.
        /// </summary>
        All = 0,
        UpdateGuaranteeModel = 1,
        Legacy = 2
    }

    public enum TrackingEvent : int
    {
        Success = 0,
        Error = 1,
        Retry = 2
    }

    public enum UpdatePage : int
    {
        Download = 0,
        Install = 1,
        Report = 2
    }
}
