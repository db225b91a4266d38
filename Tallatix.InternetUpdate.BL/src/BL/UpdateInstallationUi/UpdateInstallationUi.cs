/*
 * Decides at application startup whether an update installation is in progress and starts
 * installing pending updates for given product IDs through an installation service client. Every
 * failure of the client is logged and turned into "not running" or "nothing installed", so startup
 * is never stopped by an exception from here. Failures of the running check are also reported
 * through FeedbackManager when sending feedback is allowed. Installing first filters the client's
 * available updates by product ID, asks the user about updates that carry a warning text, and,
 * unless the configuration allows automatic installation, asks once more before handing the
 * collected update GUIDs to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Hmg.Core.Diagnostics.Tracking;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.Feedback;
using Tallatix.InternetUpdate.BL.Properties;
using ActionResult = Tallatix.InternetUpdate.BL.Feedback.ActionResult;

namespace Tallatix.InternetUpdate.BL.UpdateInstallationUi
{
    public class UpdateInstallationUi : IUpdateInstallationUi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IInstallationServiceClient InstallationServiceClient { get; set; }

        private bool ShowMessageBoxes { get; set; }
        
        public UpdateInstallationUi(IInstallationServiceClient installationServiceClient)
        {
            // The client is required because every check and install goes through it.
            if (installationServiceClient == null)
            {
                throw new ArgumentNullException("installationServiceClient");
            }
            
            InstallationServiceClient = installationServiceClient;
            // Nothing shown here changes this, so the startup warning box is always shown.
            ShowMessageBoxes = true;
        }

        public bool BlockStartupDueToRunningInstallation(string applicationName, IWin32Window parentWindowHandle)
        {
            // A failed check counts as "not running", so startup proceeds.
            if (!IsInstallationRunning())
            {
                return false;
            }

            if (ShowMessageBoxes)
            {
                MessageBox.Show(parentWindowHandle, Resources.MessageCannotStartAppBecauseUpdateIsBeeingInstalled, applicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            
            return true;
        }

        public bool IsInstallationRunning()
        {
            try
            {
                // Both catch blocks below log, send feedback and return false, differing only in
                // the log text and in the feedback operation chosen inside SendFeedback.
                return InstallationServiceClient.IsInstallationRunning();
            }
            catch (InstallServiceClientConnectionException ex)
            {
                Logger.Error("IsInstallationRunning InstallServiceClientConnectionException: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                Logger.Info("IsInstallationRunning returns false (because 'InstallServiceClientConnectionException' occured and no errors are shown and framework startup is not interrupted)");
	
				SendFeedback(ex, "IsInstallationRunning in BlockStartupDueToRunningInstallation");

                return false;
            }
            catch (Exception ex)
            {
                Logger.Error("IsInstallationRunning {0}, {1}{2}{3}", ex.GetType(), ex.Message, Environment.NewLine, ex.StackTrace);
                Logger.Info("IsInstallationRunning returns false (because '{0}' occured and no errors are shown and framework startup is not interrupted)", ex.GetType());

				SendFeedback(ex, "IsInstallationRunning in BlockStartupDueToRunningInstallation");

                return false;
            }
        }

	    private static void SendFeedback(Exception ex, string method)
	    {
		    // Start and the Stop in the finally block bracket the whole feedback attempt, so the
		    // tracker is stopped even when sending throws.
		    Track.Trackers["UpdateInstallationUi"].Start("IsInstallationRunning_SendFeedback", "Begin");
		    try
		    {
			    var feedBackManager = new FeedbackManager();

			    // Without permission to send, nothing is built or sent, but the tracker still
			    // records start and stop.
			    if (feedBackManager.IsFeedBackAllowedToSend)
			    {

				    var feedBack = new LisaFeedback
				    {
					    Result = ActionResult.Failed,
					    Operation = (ex is InstallServiceClientConnectionException) ? Operation.IntStartupCheckForUpdatesRunningAlertError : Operation.IntStartupCheckForUpdatesAlertError,
					    Method = method,
					    ErrorType = ex.GetType().Name,
					    ErrorDescription = ex.Message
				    };
				    if (ex.InnerException != null)
				    {
					    // The inner exception's message is appended after a space; only one level
					    // of nesting is included.
					    feedBack.ErrorDescription += " " + ex.InnerException.Message;
				    }

				    feedBackManager.CreateFeedback(feedBack);
				    feedBackManager.SendFeedback();

			    }
		    }
		    catch (Exception e)
		    {
				// A failure while sending is only logged, so SendFeedback never throws to
				// IsInstallationRunning.
				Logger.Error("Exception in SendFeedback: {0}, {1}{2}{3}", e.Message, e.GetType(), Environment.NewLine, e.StackTrace);
			}
			finally
			{
			
				Track.Trackers["UpdateInstallationUi"].Stop("IsInstallationRunning_SendFeedback", "End");
			}
		}

        /// <summary>
        /// Does nothing on a null or empty list. The running check goes through
        /// IsInstallationRunning, so a failure there is treated as "not running".
        /// </summary>
        public void StartPendingInstallations(IList<string> productIds, string applicationName, IWin32Window parentWindowHandle)
        {
            if (productIds == null || productIds.Count == 0)
            {
                Logger.Info("StartPendingInstallations called with an empty list of productIds - therefore no installation of updates will be done");
                return;
            }

            if (IsInstallationRunning())
            {
                Logger.Info("StartPendingInstallations() is skipped because 'InstallationServiceClient.IsInstallationRunning()' is true");
                return;
            }

            try
            {
                var updateGuids = new List<Guid>();

                foreach (var productId in productIds)
                {
                    var localProductId = productId;

                    // The client is queried again for each product ID, and the full list is logged
                    // each time.
                    var updates = InstallationServiceClient.GetAvailableUpdatesToInstall();
                    Logger.Info("Show UpdatesToInstall: ");
                    foreach (var item in updates)
                    {
                        Logger.Info("UpdateToInstall: Guid:{0}, MaterialNr:{1}", item.UpdateId, item.ProductId);
                    }
                    // Matching uses string equality, so it is case-sensitive; a product ID given
                    // twice in productIds adds its update GUIDs twice.
                    var updatesFilter = updates.Where(x => x.ProductId == localProductId).ToList();

                    if (!updatesFilter.Any())
                    {
                        Logger.Info("There are no available updates for: {0}", productId);
                        continue;
                    }

                    foreach (var item in updatesFilter)
                    {
                        // Updates carrying a warning text need a Yes before being queued; these
                        // questions appear regardless of ShowMessageBoxes.
                        if (!string.IsNullOrEmpty(item.MessageBeforeLongRunningUpdate))
                        {
                            /*
                             * Always show message box options YesNo
                             */
                            if (DialogResult.Yes == MessageBox.Show(parentWindowHandle, item.MessageBeforeLongRunningUpdate, string.Format("{0}  Aktualisierung", applicationName), MessageBoxButtons.YesNo))
                            {
                                updateGuids.Add(item.UpdateId);
                            }
                            else
                            {
                                Logger.Info("User said 'No' when asked the 'MessageBeforeLongRunningUpdate'. Therefore update '{0}' will not  be installed", item.UpdateId);
                                // Skips only this update; other updates of the same product are
                                // still considered.
                                continue;
                            }
                        }
                        else
                        {
                            updateGuids.Add(item.UpdateId);
                        }
                    }
                }

                // If every product had no updates or the user declined all of them, nothing
                // further is asked and the client is not called.
                if (updateGuids.Any())
                {
                    // The configuration file is opened on demand so that IsAutoInstall is read
                    // from loaded settings.
                    if (!ConfigManager.Instance.Initialized)
                    {
                        ConfigManager.Instance.OpenConfigFile();
                    }

                    if (!ConfigManager.Instance.IsAutoInstall)
                    {
                        Logger.Info("ConfigManager.Instance.IsAutoInstall is false - ask user if he wants to install now");
                        
                        // The resource text receives Environment.NewLine as its {0} placeholder.
                        var question = string.Format(Resources.InstallAfterProgramShutDownQuestion, Environment.NewLine);
                        if (DialogResult.No == MessageBox.Show(parentWindowHandle, question, string.Format("{0}  Aktualisierung", applicationName), MessageBoxButtons.YesNo))
                        {
                            Logger.Info("User said 'No', therefore updates will *not* be installed.");
                            // Declining here drops all collected updates, including those the user
                            // already accepted individually.
                            return;
                        }

                        Logger.Info("User said 'Yes', therefore update(s) will be installed now ...");
                    }

                    Logger.Info("Call InstallationServiceClient.InstallUpdates({0}) ... ", string.Join(";", updateGuids));

                    // All accepted update GUIDs go to the client in one call.
                    InstallationServiceClient.InstallUpdates(updateGuids);
                }
            }
            catch (InstallServiceClientConnectionException ex)
            {
                // The connection exception logs its ErrorMessage property instead of Message;
                // unlike the running check, no feedback is sent from either catch block here.
                Logger.Error("StartPendingInstallations {0}{1}{2}{3}", ex.GetType(), ex.ErrorMessage, Environment.NewLine, ex.StackTrace);
            }
            catch (Exception ex)
            {
                Logger.Error("StartPendingInstallations {0}{1}{2}{3}", ex.GetType(), ex.Message, Environment.NewLine, ex.StackTrace);
            }
        }
    }
}
