/*
 * Flat copy of an installation-service update, made of strings and flags and built by Convert.
 * Convert writes the Guid ids in D format, which is 32 hex digits in hyphen-separated groups (36
 * characters). It turns each enum value into its member name with Enum.GetName. Version and
 * SetupCode are never assigned in Convert, so they stay null on every converted object.
 */
using System;
using Hmg.InstallationService.Common;
using Tallatix.InternetUpdate.BL.Extensions;


namespace Tallatix.InternetUpdate.BL.Feedback
{
    public class FeedbackUpdate
    {
        public string UpdateId { get; set; }                    // = IUpdate.UpdateId
        public  bool IsEmergency { get; set; }                  // = IUpdate.IsEmergency
        public  bool RunAtServer { get; set; }                  // = IUpdate.RunAtServer
        public  string UpdateRight { get; set; }                // = IUpdate.UpdateRight
        public string UserInteraction { get; set; }             // = IUpdate.UserInteraction
        public  string File { get; set; }                       // = IUpdate.File
        public  string Name { get; set; }                       // = IUpdate.Name
        public  string InstallParameter { get; set; }           // = IUpdate.InstallParameter
        public  string ProductId { get; set; }                  // = IUpdate.ProductId
        public  string MessageBeforeLongRunningUpdate { get; set; } // = IUpdate.MessageBeforeLongRunningUpdate
        public  string SetupType { get; set; }                  // = IUpdate.SetupType
        public  string SetupCodeType { get; set; }              // = IUpdate.SetupCodeType
        public  string Version { get; set; }
        public  string SetupCode { get; set; }
        public  string LdcSectionName { get; set; }             // = IUpdate.LdcSectionName
        public  string MsiProductCode { get; set; }             // = IUpdate.MsiProductCodeString

        /// <summary>
        /// Requires a non-null update; a null argument throws NullReferenceException at the first
        /// property read.
        /// </summary>
        public static FeedbackUpdate Convert(Hmg.InstallationService.Common.IUpdate installationServiceIUpdate)
        {
            FeedbackUpdate feedbackUpdate = new FeedbackUpdate
            {
                UpdateId = installationServiceIUpdate.UpdateId.ToString("D"),
                IsEmergency = installationServiceIUpdate.IsEmergency,
                RunAtServer = installationServiceIUpdate.RunAtServer,
                UpdateRight = Enum.GetName(typeof(UpdateRight), installationServiceIUpdate.UpdateRight),
                File = installationServiceIUpdate.File,
                Name = installationServiceIUpdate.Name,
                InstallParameter = installationServiceIUpdate.InstallParameter,
                ProductId = installationServiceIUpdate.ProductId,
                MessageBeforeLongRunningUpdate = installationServiceIUpdate.MessageBeforeLongRunningUpdate,
                SetupType = Enum.GetName(typeof(SetupType), installationServiceIUpdate.SetupType),
                SetupCodeType = Enum.GetName(typeof(SetupCodeType), installationServiceIUpdate.SetupCodeType),
                LdcSectionName = installationServiceIUpdate.LdcSectionName,
                UserInteraction = Enum.GetName(typeof(UserInteraction), installationServiceIUpdate.UserInteraction),
                MsiProductCode = installationServiceIUpdate.GetMsiProductCode().ToString("D")
            };

            return feedbackUpdate;
        }

    }

}
