/*
 * Wraps one mutable value in a reference so several owners can share it; Value, Get/Set and both A
 * overloads all read or write the same field.
 */
using System;

namespace Common {
	public class ValueHolder<T> {
		private T value;

		public ValueHolder (T value) {
			this.value = value;
		}

		public T Value {
			get { return value; }
			set { this.value = value; }
		}

		public T Get () {
			return value;
		}

		public void Set (T value) {
			this.value = value;
		}

		public T A () => Get ();

		public void A (T value) => Set (value);

		public override String ToString () {
			return value.ToString ();
		}

		/// <summary>
		/// Converting a null holder throws NullReferenceException.
		/// </summary>
		public static implicit operator T (ValueHolder<T> holder) {
			return holder.value;
		}
	}
}
