/*
 * Supports property-change notification for models. SetProperty stores a new value into the
 * caller's backing field and, whenever it stores, raises PropertyChanged with the property name
 * the compiler fills in from the calling member.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Tizen.TV.Service.SAF
{
	public class PropertyChangedEventArgs : EventArgs
	{
		public PropertyChangedEventArgs(string propertyName, object obj=null)
		{
			PropertyName = propertyName;
			Parameter = obj;
		}

		public virtual string PropertyName { get; }
		public virtual object Parameter { get; }
	}

	public class ModelBase : INotifyPropertyChanged
	{
		public int Type { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		protected bool SetProperty<T>(ref T field,T value, [CallerMemberName] string propertyName = null)
		{
			SAFLogger.Log("SetProperty, field = " + field + ", value = " + value + ",propertyName = " + propertyName);
			// Null is handled before value.GetType() is called. Null over null reports no change,
			// while null over a non-null value stores null and passes null as the event parameter.
			if (value == null)
			{
				if (field == null)
				{
					SAFLogger.Log("field and value both null");
					return false;
				}
				else
				{
					SAFLogger.Log("value is null but field is not null");
					field = value;
					if (propertyName != null)
					{
						RaisePropertyChanged(propertyName, value);
					}
					return true;
				}
			}

			global::System.Type t = value.GetType();
			bool isPrim = t.GetTypeInfo().IsPrimitive;
			// Only primitive types such as int or bool are compared. Any other value, even an
			// equal string or the same reference, is stored and raises the event, so setting "a"
			// over "a" returns true.
			if (isPrim && object.Equals(field, value))
			{
				SAFLogger.Log("isPrim= true, and field = value");
				return false;
			}

			field = value;

			if (propertyName != null)
			{
				RaisePropertyChanged(propertyName);
			}
			return true; ;
		}

		public void RaisePropertyChanged(string propertyName, object parameter=null)
		{
			SAFLogger.Log("RaisePropertyChanged, propertyName = " + propertyName);
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName, parameter));
			}
		}
	}
}
