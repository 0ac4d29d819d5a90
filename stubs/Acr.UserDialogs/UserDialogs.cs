// Stand-in for Acr.UserDialogs (the dialogs the app shows: Alert, Confirm, Prompt, Loading).
// Nothing is drawn: each dialog is recorded in UserDialogs.Shown and answered with what a caller
// (a test or the host) has set; an unanswered Confirm or Prompt stays open and runs no action.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Clear
    }

    public enum InputType
    {
        Number
    }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IDisposable Alert(AlertConfig config);
        IDisposable Confirm(ConfirmConfig config);
        IDisposable Prompt(PromptConfig config);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        // Every AlertConfig, ConfirmConfig and PromptConfig shown, in order.
        public static List<object> Shown { get; } = new List<object>();

        // The user's answer to the next Confirm (null: not answered, the dialog stays open).
        public static bool? ConfirmAnswer { get; set; }

        // The text the user types into the next Prompt and accepts (null: not answered).
        public static string PromptAnswer { get; set; }

        public IDisposable Alert(AlertConfig config)
        {
            Shown.Add(config);
            config.OnAction?.Invoke();
            return new Closer();
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            Shown.Add(config);
            if (ConfirmAnswer is bool answer)
                config.OnAction?.Invoke(answer);
            return new Closer();
        }

        public IDisposable Prompt(PromptConfig config)
        {
            Shown.Add(config);
            if (PromptAnswer != null)
                config.OnAction?.Invoke(new PromptResult(true, PromptAnswer));
            return new Closer();
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => new ProgressDialog();

        public void HideLoading() { }

        class Closer : IDisposable
        {
            public void Dispose() { }
        }

        class ProgressDialog : IProgressDialog
        {
            public void Dispose() { }
        }
    }
}
