namespace Foundation.MarkupExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// Gives a property the localized string of Key, and gives it again when Culture changes.
    /// </summary>
    public class Localizing : MarkupExtension
    {
        /// <summary>
        /// Extensions that get their target property updated when Culture changes. Each holds its
        /// target weakly and is dropped once the target is gone.
        /// </summary>
        private static readonly List<Localizing> Registered = new List<Localizing>();

        private static CultureInfo _culture;

        private WeakReference _targetDependencyObject;

        static Localizing()
        {
            // Shared by every Localizing, as Picture.Managers; the application fills it.
            Managers = new List<ResourceManager>();
        }

        public Localizing(string key)
        {
            Key = key;
        }

        public static List<ResourceManager> Managers { get; private set; }

        /// <summary>
        /// The culture of the strings; null means the current UI culture. Setting it updates every
        /// target that still lives.
        /// </summary>
        public static CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
                List<Localizing> alive;
                lock (Registered)
                {
                    Registered.RemoveAll(l => l.TargetDependencyObject == null);
                    alive = Registered.ToList();
                }
                alive.ForEach(l => l.UpdateTargetProperty());
            }
        }

        /// <summary>
        /// Resource key of the string
        /// </summary>
        public string Key { get; set; }

        protected DependencyObject TargetDependencyObject
        {
            get { return _targetDependencyObject == null ? null : _targetDependencyObject.Target as DependencyObject; }
        }

        protected DependencyProperty TargetDependencyProperty { get; private set; }

        /// <summary>
        /// The last manager that holds the key wins, as in Picture. A key that no manager holds
        /// gives defaultValue, or the key itself when that is null.
        /// </summary>
        public static string ProvideValue(string key, string defaultValue, CultureInfo culture)
        {
            var value = Managers.Select(m => m.GetString(key, culture ?? Culture)).LastOrDefault(v => v != null);
            return value ?? defaultValue ?? key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            var targetObject = provider == null ? null : provider.TargetObject as DependencyObject;
            var targetProperty = provider == null ? null : provider.TargetProperty as DependencyProperty;

            // Inside a template the target is a shared placeholder; returning this makes WPF ask
            // again for each real target.
            if (targetObject == null || targetProperty == null)
                return this;

            _targetDependencyObject = new WeakReference(targetObject);
            TargetDependencyProperty = targetProperty;
            lock (Registered)
            {
                if (!Registered.Contains(this))
                    Registered.Add(this);
            }
            return ProvideValue(Key, null, null);
        }

        protected virtual void UpdateTargetProperty()
        {
            var target = TargetDependencyObject;
            if (target != null && TargetDependencyProperty != null)
                target.SetValue(TargetDependencyProperty, ProvideValue(Key, null, null));
        }
    }
}
