using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MobileApps.Common.Models.Request;

namespace MobileApps.Common
{
	/// <summary>
	/// Runs queued log actions one batch at a time on a background task, so callers never wait on
	/// AsyncLogMessage.
	/// </summary>
	public class ThreadedLogger : IDisposable
	{
		Queue<Action> queue = new Queue<Action>();
		ManualResetEvent hasNewItems = new ManualResetEvent(false);
		ManualResetEvent terminate = new ManualResetEvent(false);
		ManualResetEvent waiting = new ManualResetEvent(false);
		Task loggingThread;

		public Action<LogRequest> AsyncLogMessage;

		public ThreadedLogger()
		{
			loggingThread = new Task(ProcessQueue);
			loggingThread.Start();
		}

		void ProcessQueue()
		{
			while (true)
			{
				// Marks the worker idle once nothing it can send is queued; Flush blocks until this
				// is set.
				lock (queue)
				{
					if (queue.Count == 0 || SharedMobileHelper.ACCESS_TOKEN == null)
						waiting.Set();
				}
				var i = WaitHandle.WaitAny(new WaitHandle[] { hasNewItems, terminate });
				if (i == 1) return;
				hasNewItems.Reset();
				waiting.Reset();

				// With no access token the batch stays queued and is sent after a later LogMessage
				// call wakes the loop, not when the token arrives.
				if (SharedMobileHelper.ACCESS_TOKEN == null)
					continue;

				Queue<Action> origQueue;
				lock (queue)
				{
					// Copied under the lock and run outside it, so slow sends do not block
					// LogMessage.
					origQueue = new Queue<Action>(queue);
					queue.Clear();
				}
				foreach( var action in origQueue )
				{
					// A failed send loses only its own message; the worker goes on.
					try
					{
						action.Invoke();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		public void LogMessage( LogRequest row )
		{
			lock (queue)
			{
				// AsyncLogMessage is read when the action runs, so it must be assigned by then or
				// the message is lost.
				queue.Enqueue(() => AsyncLogMessage.Invoke(row));
				// Flush now waits until the worker has taken this item.
				waiting.Reset();
			}
			hasNewItems.Set();
		}

		public void FlushToDisk()
		{
			Flush();
		}

		public void Flush()
		{
			// Returns as soon as the worker is idle, even if items are still held back by a
			// missing token.
			waiting.WaitOne();
		}

		public void Dispose()
		{
			// Signals the loop to stop after its current batch; items still queued are dropped.
			terminate.Set();
			loggingThread?.Wait();
			hasNewItems.Dispose();
			terminate.Dispose();
			waiting.Dispose();
			loggingThread = null;
		}
	}
}
