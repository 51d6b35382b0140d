/*
 * A minimal service provider that answers only IProvideValueTarget requests, with itself, exposing
 * the target object and property given to its constructor.
 */
using System;
using System.Windows.Markup;

namespace Foundation.MarkupExtensions
{
	public class SelfProvider : IServiceProvider, IProvideValueTarget
	{
		public SelfProvider(object targetObject, object targetProperty)
		{
			TargetObject = targetObject;
			TargetProperty = targetProperty;
		}

		public object TargetObject { get; private set; }
		public object TargetProperty { get; private set; }

		public object GetService(Type serviceType)
		{
			if (serviceType != typeof(IProvideValueTarget)) return null;
			return this;
		}
	}
}
