// Stand-in for Acr.UserDialogs (the dialogs the app shows: Alert, Confirm, Prompt, Loading).
// Nothing is drawn: each dialog is recorded in UserDialogs.Shown and answered with what a caller
// (a test or the host) has set; an unanswered Confirm or Prompt stays open and runs no action.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public enum InputType
    {
        Default,
        Email,
        Name,
        Number,
        DecimalNumber,
        Password,
        NumericPassword,
        Phone,
        Url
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
        public string Text { get; set; }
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
        string Title { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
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

        // The title of the loading indicator on screen, or null when none is showing.
        public static string LoadingTitle { get; private set; }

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

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = title ?? "" };
            if (show)
                dialog.Show();
            return dialog;
        }

        public void HideLoading() => LoadingTitle = null;

        class Closer : IDisposable
        {
            public void Dispose() { }
        }

        class ProgressDialog : IProgressDialog
        {
            public string Title { get; set; }
            public bool IsShowing => LoadingTitle == Title;
            public void Show() => LoadingTitle = Title;
            public void Hide() => LoadingTitle = null;
            public void Dispose() => Hide();
        }
    }
}
