/*
 * Gives code a replaceable clock: callers read TimeProvider.Current.Now or UtcNow, which by
 * default pass straight through to DateTime. Other code can assign a different subclass to Current
 * and later call ResetToDefault to restore the system clock.
 */
using System;

namespace MobileApps.Common
{
	/// <summary>
	/// Provides global access to the LogicalDateTime.
	/// </summary>
	public abstract class TimeProvider
	{
		/// <summary>
		/// Gets the singleton test time.
		/// </summary>
		public static TimeProvider Current
		{
			get
			{
				return current;
			}
			set
			{
				// Rejecting null keeps Current non-null for every reader.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				current = value;
			}
		}

		private static TimeProvider current = DefaultTimeProvider.Instance;

		public abstract DateTime Now { get; }
		public abstract DateTime UtcNow { get; }

		protected TimeProvider()
		{
		}

		public static void ResetToDefault()
		{
			current = DefaultTimeProvider.Instance;
		}
	}

	public class DefaultTimeProvider : TimeProvider
	{
		private static readonly DefaultTimeProvider instance = new DefaultTimeProvider();

		private DefaultTimeProvider()
		{
		}

		public override DateTime Now
		{
			get { return DateTime.Now; }
		}

		public override DateTime UtcNow
		{
			get { return DateTime.UtcNow; }
		}

		public static DefaultTimeProvider Instance
		{
			get
			{
				return instance;
			}
		}
	}
}
