namespace Foundation.MarkupExtensions
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    using ExtensionMethods;

    public class LocalizedBinding : Localizing
    {
        public Binding Binding { get; set; }

        public LocalizedBinding(string key) : base(key) { }

        /// <summary>
        /// При данном провайдере мы возвращаем сам MarkupExtension, так как нам необходимо дождаться загрузки самого UIElement, 
        /// к которому присоединен данный Extension. В самом UpdateTargetProperty мы заменяем непосредственно Validation UIElement,
        /// в чем нам помогает данный Provider, который гарантирует, что данный MarkupExtension будет к моменту обновления присоединен к
        /// Validation UIElement.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var localizeValue = (base.ProvideValue(serviceProvider) as string) ?? string.Empty;
            // When the target is not yet a FrameworkElement (for example inside a template), the
            // extension returns itself so that WPF re-evaluates it when applied.
            if (TargetDependencyObject as FrameworkElement == null)
                return this;
            // Each call works on a copy so that replacing {L} never changes the shared Binding
            // instance.
            var binding = Binding.Clone();
            if (binding == null)
                return localizeValue;
            if (binding.StringFormat != null)
                binding.StringFormat = binding.StringFormat.Replace("{L}", localizeValue);

            return binding.ProvideValue(serviceProvider);
        }

        protected override void UpdateTargetProperty()
        {
            if (TargetDependencyProperty == null || TargetDependencyObject == null || Key == null)
                return;
            var element = TargetDependencyObject as FrameworkElement;
            if (element == null)
                return;
            // Re-applied after a localization change, so the format is built from the Binding
            // property again rather than from the already replaced one.
            var binding = Binding.Clone();
            var localizedValue = Localizing.ProvideValue(Key, null, null);
            if (binding == null)
                return;

            if (binding.StringFormat != null)
                binding.StringFormat = binding.StringFormat.Replace("{L}", localizedValue);

            element.SetBinding(TargetDependencyProperty, binding);
        }
    }
}
