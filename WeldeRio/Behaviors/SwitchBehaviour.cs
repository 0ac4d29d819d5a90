using System.Windows.Input;
using Xamarin.Forms;

namespace WeldeRio.Behaviors
{
    /// <summary>
    /// Executes Command with the new value each time the Switch is toggled. The behaviour takes
    /// the Switch's BindingContext, so Command can be bound to the page's view model.
    /// </summary>
    public class SwitchBehaviour : Behavior<Switch>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SwitchBehaviour));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(Switch bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            bindable.Toggled += OnToggled;
        }

        protected override void OnDetachingFrom(Switch bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            bindable.Toggled -= OnToggled;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, System.EventArgs e)
            => BindingContext = ((BindableObject)sender).BindingContext;

        private void OnToggled(object sender, ToggledEventArgs e)
        {
            if (Command != null && Command.CanExecute(e.Value))
            {
                Command.Execute(e.Value);
            }
        }
    }
}
