/*
 * Keeps validation errors per property name in a dictionary and exposes them through
 * INotifyDataErrorInfo so bindings can show them. Subclasses call Validate from property setters;
 * each call replaces that property's entry, then raises a HasErrors change and ErrorsChanged.
 */
using WeldeRio.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WeldeRio.ViewModel.Base
{
    public class BaseValidationViewModel<T> : BaseViewModel<T>, INotifyDataErrorInfo
    {
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		private readonly IDictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

		public BaseValidationViewModel(IAnalyticsService analyticsService) : base(analyticsService) { }

		public bool HasErrors => _errors?.Any(x => x.Value?.Any() == true) == true;

		public System.Collections.IEnumerable GetErrors(string propertyName)
		{
			if (string.IsNullOrWhiteSpace(propertyName))
			{
				return _errors.SelectMany(x => x.Value);
			}

			return (_errors.ContainsKey(propertyName) && _errors[propertyName].Any())
				? _errors[propertyName]
				: new List<string>();
		}

		/// <summary>
		/// Keeps at most one message per property: a failing rule stores just this error, and a
		/// passing one leaves no entry. Both events fire on every call, even when nothing changed.
		/// </summary>
		protected void Validate(Func<bool> rule, string error, [CallerMemberName] string propertyName = "")
		{
			if (string.IsNullOrWhiteSpace(propertyName))
			{
				return;
			}

			if (_errors.ContainsKey(propertyName))
			{
				_errors.Remove(propertyName);
			}

			if (!rule())
			{
				_errors.Add(propertyName, new List<string> { error });
			}

			OnPropertyChanged(nameof(HasErrors));
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
		}
	}
}
