/*
 * Main form contract: page switching, argument parsing, activation state and exclamation mode.
 */
using System;

namespace Tallatix.InternetUpdate
{
    public interface IMainFormManager : IExclamationMode
    {
        void ShowPage(MainForm.Page page);
        void ParseArgs(String[] args);
        bool IsActivated { get; }
    }
}
