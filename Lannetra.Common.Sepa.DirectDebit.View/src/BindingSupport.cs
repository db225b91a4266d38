using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.DirectDebit.View
{
    /// <summary>
    /// Joins a binding source to its error provider. On Windows the bindings read a changed view
    /// model property back by themselves and the error provider asks the view model's
    /// IDataErrorInfo for every bound property. Mono's bindings do neither and its ErrorProvider
    /// ignores DataSource, so under Mono the changed properties are read back here and the messages
    /// are asked whenever the source reports a change or a control writes its value.
    /// </summary>
    internal static class BindingSupport
    {
        internal static void Attach(ContainerControl container, BindingSource bindingSource, ErrorProvider errorProvider)
        {
            if (errorProvider != null)
            {
                errorProvider.ContainerControl = container;
                errorProvider.DataSource = bindingSource;
            }

            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }

            var bindings = new List<Binding>();
            CollectBindings(container, bindingSource, bindings);
            var askingErrors = false;

            Action showErrors = () =>
            {
                var dataErrorInfo = bindingSource.Current as IDataErrorInfo;
                if (errorProvider == null || dataErrorInfo == null || askingErrors)
                {
                    return;
                }

                // The view models raise changes while they are asked, which must not ask again.
                askingErrors = true;
                try
                {
                    foreach (var binding in bindings)
                    {
                        errorProvider.SetError(binding.Control, dataErrorInfo[binding.BindingMemberInfo.BindingField] ?? string.Empty);
                    }
                }
                finally
                {
                    askingErrors = false;
                }
            };

            bindingSource.ListChanged += (sender, e) =>
            {
                foreach (var binding in bindings.Where(binding => e.PropertyDescriptor == null || binding.BindingMemberInfo.BindingField == e.PropertyDescriptor.Name))
                {
                    // The focused control is the one the user writes in; it already shows the value.
                    if (!binding.Control.ContainsFocus)
                    {
                        binding.ReadValue();
                    }
                }

                showErrors();
            };

            foreach (var binding in bindings)
            {
                // Parse runs before the value is written, so the messages are asked right after it.
                binding.Parse += (sender, e) => container.BeginInvoke(showErrors);
            }

            // Mono leaves a binding unbound when its control had no binding context yet; once all
            // handles exist, such a binding is added again, and every binding takes its value.
            container.HandleCreated += (sender, e) => container.BeginInvoke((Action)(() =>
            {
                foreach (var binding in bindings.Where(binding => binding.BindingManagerBase == null))
                {
                    var control = binding.Control;
                    control.DataBindings.Remove(binding);
                    control.DataBindings.Add(binding);
                }

                bindingSource.ResetBindings(false);
                showErrors();
            }));
        }

        private static void CollectBindings(Control control, BindingSource bindingSource, List<Binding> bindings)
        {
            bindings.AddRange(control.DataBindings.Cast<Binding>().Where(binding => binding.DataSource == bindingSource));
            foreach (Control child in control.Controls)
            {
                CollectBindings(child, bindingSource, bindings);
            }
        }
    }
}
