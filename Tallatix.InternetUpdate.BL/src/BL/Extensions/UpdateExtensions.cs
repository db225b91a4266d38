using System;
using Hmg.InstallationService.Common;

namespace Tallatix.InternetUpdate.BL.Extensions
{
    public static class UpdateExtensions
    {
        /// <summary>
        /// The MSI product code of the update; Guid.Empty when the service gives none.
        /// </summary>
        public static Guid GetMsiProductCode(this IUpdate update)
        {
            Guid code;
            return Guid.TryParse(update.MsiProductCodeString, out code) ? code : Guid.Empty;
        }
    }
}
