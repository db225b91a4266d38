// Verbs of the UI foundations: 015 theme settings, 011 HighDPI, 005 exception dialogs,
// 007 progress dialog, 008 progress indicator. Each calls the part as its callers do.
using System;
using System.Drawing;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using Lannetra.Common.UI.ProgressBar;
using Lannetra.Controls.ProgressIndicator;
using Lannetra.Controls.ProgressIndicator.Enums;
using Tallatix.Common.Exceptions;
using Tallatix.Common.Exceptions.Presentation;
using Tallatix.Common.HighDPI;
using Tallatix.UI;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>Host UISettings key...: each key's colour, measure and font from the UI settings (as 009, 014, 021 read them).</summary>
        public static int UISettings(string[] args)
        {
            ManagedUISettings settings = new ManagedUISettings();
            settings.Init("");
            foreach (string key in args)
            {
                LxColor color;
                LxMeasure measure;
                LxFont font;
                bool found = false;
                if (Enum.TryParse(key, out color))
                {
                    Console.WriteLine("color   " + key + " = " + ColorTranslator.ToHtml(settings.GetColor(color)));
                    found = true;
                }
                if (Enum.TryParse(key, out measure))
                {
                    Console.WriteLine("measure " + key + " = " + settings.GetMeasure(measure));
                    found = true;
                }
                if (Enum.TryParse(key, out font))
                {
                    Font f = settings.GetFont(font);
                    Console.WriteLine("font    " + key + " = " + f.Name + ", " + f.SizeInPoints + "pt, " + f.Style);
                    found = true;
                }
                if (!found)
                {
                    Console.WriteLine("unknown " + key);
                }
            }
            return 0;
        }

        /// <summary>Host HighDpi value...: scales and unscales each value, then lays out a HighDPIForm designed at 96 DPI and prints its child's bounds.</summary>
        public static int HighDpi(string[] args)
        {
            using (HighDPIForm form = new HighDPIForm())
            {
                form.Text = "HighDPIForm";
                Button button = new Button { Text = "120 x 30 at (10, 10)", Bounds = new Rectangle(10, 10, 120, 30) };
                form.Controls.Add(button);
                // As a host, the helper is called once a window is up: under Mono the window opens the display,
                // which the helper's screen Graphics would otherwise open itself (and that fails at times under load).
                form.Shown += (s, e) =>
                {
                    HighDPIHelper dpi = HighDPIHelper.GetInstance();
                    Console.WriteLine("DPI " + dpi.GetDPIX() + " x " + dpi.GetDPIY());
                    foreach (string arg in args)
                    {
                        int value = int.Parse(arg);
                        Console.WriteLine(value + ": ScaleX " + dpi.ScaleX(value) + ", ScaleY " + dpi.ScaleY(value) + ", UnscaleX " + dpi.UnscaleX(value) + ", UnscaleY " + dpi.UnscaleY(value));
                    }
                    Console.WriteLine("form: button " + button.Bounds + ", " + form.AutoScaleMode + " " + form.CurrentAutoScaleDimensions);
                };
                Timer timer = new Timer { Interval = 3000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
                Application.Run(form);
            }
            return 0;
        }

        /// <summary>Host CustomerError id message [inner message]: the customer's error message for a BaseException with that id (as 002 shows its errors).</summary>
        public static int CustomerError(string[] args)
        {
            ExceptionDialogs.ShowExceptionToCustomer(MakeException(args));
            return 0;
        }

        /// <summary>Host DeveloperError id message [inner message]: the developer's exception inspector for the same exception.</summary>
        public static int DeveloperError(string[] args)
        {
            ExceptionDialogs.ShowExceptionToDeveloper(MakeException(args));
            return 0;
        }

        private static Exception MakeException(string[] args)
        {
            // thrown once, so that it carries a source and a stack trace
            Exception inner = args.Length > 2 ? new InvalidOperationException(args[2]) : null;
            try
            {
                throw new BaseException(args[1], inner) { ErrorIdentifier = args[0] };
            }
            catch (BaseException ex)
            {
                return ex;
            }
        }

        /// <summary>Host ProgressDialog caption topText bottomText progressText count: the progress dialog driven from this (worker) thread, one step a second; Abbrechen stops it.</summary>
        public static int ProgressDialog(string[] args)
        {
            int count = int.Parse(args[4]);
            bool cancelled = false;
            using (ProgressBarContext progress = new ProgressBarContext())
            {
                progress.Cancel += (s, e) => { cancelled = true; Console.WriteLine("Cancel"); };
                progress.Init(args[0], args[1], args[2], args[3], count);
                progress.Show();
                for (int i = 1; i <= count && !cancelled; i++)
                {
                    Thread.Sleep(1000);
                    progress.IncreaseStep();
                    progress.UpdateBottomText(args[2] + " (" + i + "/" + count + ")");
                    Console.WriteLine("step " + i);
                }
                if (!cancelled)
                {
                    progress.SetValue(count);
                }
                progress.ShowMessage(cancelled ? "Abgebrochen." : "Fertig.", args[0], MessageBoxButtons.OK, MessageBoxIcon.Information);
                progress.Close();
            }
            Console.WriteLine("closed");
            return 0;
        }

        /// <summary>
        /// Host ProgressIndicator show|dialog|independent total [stop]: the indicator in a host window (Show), as its popup
        /// (ShowDialog) or as an ownerless popup; the host's work processes one operation each 250 ms and closes the indicator
        /// when done; Abbrechen/Stopp ends the work through OperationCanceled.
        /// </summary>
        public static int ProgressIndicator(string[] args)
        {
            int total = int.Parse(args[1]);
            using (Form host = new Form { Text = "Host", Size = new Size(500, 300) })
            using (ProgressIndicatorControl indicator = new ProgressIndicatorControl())
            {
                bool cancelled = false;
                host.Controls.Add(indicator);
                indicator.OperationCanceled += (s, e) => { cancelled = true; Console.WriteLine("OperationCanceled"); };
                host.Shown += (s, e) =>
                {
                    indicator.Title = "Buchungen übertragen";
                    indicator.ProgressText = "Buchungen werden übertragen";
                    indicator.CancelButtonVisible = true;
                    indicator.CancelButtonTextType = args.Length > 2 && args[2] == "stop" ? ButtonType.Stop : ButtonType.Cancel;
                    indicator.TotalNumberOfOperations = total;
                    if (args[0] == "show")
                    {
                        indicator.Show(host.Handle);
                    }
                    else if (args[0] == "dialog")
                    {
                        indicator.ShowDialog(host.Handle);
                    }
                    else
                    {
                        indicator.ShowDialogIndependent();
                    }
                    new Thread(() =>
                    {
                        for (int i = 1; i <= total && !cancelled; i++)
                        {
                            Thread.Sleep(250);
                            indicator.ProcessedNumberOfOperations = i;
                        }
                        if (!cancelled)
                        {
                            Console.WriteLine("done: " + total + " operations");
                            indicator.Close();
                        }
                        Console.WriteLine("state " + indicator.ProgressState);
                        host.BeginInvoke((MethodInvoker)host.Close);
                    }).Start();
                };
                Application.Run(host);
            }
            return 0;
        }
    }
}
