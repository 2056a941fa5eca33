using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ace.Utilities
{
	/// <summary>
	/// Provides asynchronous event dispatching to a list of listeners.
	/// </summary>
	public abstract class EventDispatcher
	{
		#region Dummy implementation of EventDispatcher

		private class Dummy : EventDispatcher
		{
			protected internal override ISender Owner
			{
				get
				{
					return null;
				}
			}

			public override void AddListener( IListener listener )
			{
				throw new NotSupportedException();
			}

			public override void RemoveListener( IListener listener )
			{
				throw new NotSupportedException();
			}

			protected internal override T[] GetListeners<T>()
			{
				return new T[0];
			}

			protected internal override bool UpdateOnline( bool online )
			{
				return false;
			}
		}

		#endregion

		#region Implementation of EventDispatcher

		private class Implementation : EventDispatcher
		{
			private readonly ICollection<IListener> listeners = new List<IListener>();
			/// <summary>
			/// Held weakly so the dispatcher never keeps its sender alive; once the sender is
			/// collected, Owner returns null and notifications stop.
			/// </summary>
			private readonly WeakReference owner = new WeakReference( null );
			private readonly AtomicBool online = new AtomicBool();

			internal Implementation( ISender owner )
			{
				this.owner.Target = owner;
			}

			protected internal override ISender Owner
			{
				get
				{
					return owner.Target as ISender;
				}
			}

			public override void AddListener( IListener listener )
			{
				lock ( listeners )
				{
					// The same instance may be registered only once; a second add throws instead
					// of being ignored.
					if ( listeners.Contains( listener ) )
						throw new ArgumentException( Resources.ListenerAlreadyExists, "listener" );

					listeners.Add( listener );
				}
			}

			public override void RemoveListener( IListener listener )
			{
				lock ( listeners )
				{
					if ( !listeners.Remove( listener ) )
						throw new ArgumentException( Resources.ListenerNotFound, "listener" );
				}
			}

			protected internal override T[] GetListeners<T>()
			{
				var result = new List<T>();

				// Filters a snapshot under the lock, so listeners can be added or removed while an
				// event is being fired.
				lock ( listeners )
					foreach ( var listener in listeners )
						if ( listener is T )
							result.Add( (T)listener );

				return result.ToArray();
			}

			protected internal override bool UpdateOnline( bool online )
			{
				// Succeeds only when the flag actually flips, so repeating the same state reports
				// no change.
				return this.online.CompareAndSet( !online, online );
			}
		}

		#endregion

		#region Private data

		private static EventDispatcher dummyDispatcher;

		#endregion

		#region Public properties

		protected internal abstract ISender Owner { get; }

		public static EventDispatcher Fake
		{
			get
			{
				// Lazy creation without a lock: two threads may each build a Dummy, but only the
				// one stored by CompareExchange is ever returned.
				var result = dummyDispatcher;
				if ( result == null )
				{
					var candidate = new Dummy();
					result = candidate;
					if ( !ReferenceEquals( Interlocked.CompareExchange( ref dummyDispatcher, candidate, null ), candidate ) )
						result = dummyDispatcher;
				}
				return result;
			}
		}

		#endregion

		#region Factory

		/// <summary>
		/// Create a new <see cref="EventDispatcher"/>.
		/// </summary>
		/// <param name="owner"> The sender object that as the only client of this event dispatcher. </param>
		/// <returns> The event dispatcher. </returns>
		public static EventDispatcher Create( ISender owner )
		{
			return new Implementation( owner );
		}

		#endregion

		#region Notifications

		/// <summary>
		/// Notify any listener that an exception has risen.
		/// </summary>
		/// <param name="exception"> The exception. </param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The client code to handle exceptions shall not throw any exception but if it ever happen they are silently dropped." )]
		public void NotifyException( Exception exception )
		{
			var owner = Owner;
			if ( owner != null )
			{
				Action<IExceptionListener> handler = ( listener => listener.ExceptionRaised( owner, exception ) );
				// Errors raised by exception listeners are dropped, so a failing handler cannot
				// feed back into NotifyException without end.
				AsyncFireEvent( handler, GetListeners<IExceptionListener>(), e => { } );
			}
		}

		/// <summary>
		/// Notify any listeners that the state of the connection has been changed.
		/// </summary>
		/// <param name="online"> <b>True</b> to indicate the connection is <i>online</i>. </param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Forwards any exception to external handler." )]
		public void NotifyConnectionState( bool online )
		{
			// Listeners hear about a state only when it changes.
			if ( !UpdateOnline( online ) )
				return;

			var owner = Owner;
			if ( owner != null )
			{
				Action<IConnectionStateListener> handler = ( listener => listener.ConnectionState( owner, online ) );
				AsyncFireEvent( handler, GetListeners<IConnectionStateListener>(), NotifyException );
			}
		}

		/// <summary>
		/// Notify any listeners of an incoming application message.
		/// </summary>
		/// <param name="message"> The received message, </param>
		/// <returns> <b>True</b> if the message was received by some listener, <b>false</b> otherwise. </returns>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Forwards any exception to external handler." )]
		public bool NotifyEvent( IMessage message )
		{
			var owner = Owner;
			if ( owner != null )
			{
				var acknowledgeMessage = new AtomicBool( false );
				var listeners = GetListeners<IEventListener>();
				// Counts down the listeners that decline, so the waiter can be woken when every
				// one of them has refused the message.
				var totalListeners = new AtomicInt( listeners.Length );

				Action<IEventListener> handler = listener =>
					{
						// The first listener to accept wakes the waiter; otherwise only the last
						// refusal wakes it.
						if ( listener.Received( owner, message ) ? acknowledgeMessage.CompareAndSet( false, true ) : totalListeners.DecrementAndGet() == 0 )
							lock ( acknowledgeMessage )
								Monitor.Pulse( acknowledgeMessage );
					};

				// With no listeners there is nothing to wait for, so the method returns false at
				// once.
				if ( listeners.Length > 0 )
					lock ( acknowledgeMessage )
					{
						// Dispatch runs while the lock is held, so a pulse from a fast listener
						// cannot happen before Wait has started and be lost.
						AsyncFireEvent( handler, listeners, NotifyException );
						// Waits up to 1000 ms; on timeout the message counts as not received.
						return Monitor.Wait( acknowledgeMessage, 1000 ) ? acknowledgeMessage.Value : false;
					}
			}
			return false;
		}

		/// <summary>
		/// Dispatch notification to all listeners.
		/// </summary>
		/// <typeparam name="T"> The type of listener. </typeparam>
		/// <param name="notify"> The notification procedure. </param>
		/// <param name="listeners"> The listeners that will receive the notification. </param>
		/// <param name="errorHandler"> The method to forward any exception. </param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Forwards any exception to external handler." )]
		private static void AsyncFireEvent<T>( Action<T> notify, T[] listeners, Action<Exception> errorHandler ) where T : IListener
		{
			// Any exception thrown by a listener resurfaces in EndInvoke and is passed to
			// errorHandler.
			AsyncCallback callback = ( ar =>
				{
					try
					{
						notify.EndInvoke( ar );
					}
					catch ( Exception ex )
					{
						errorHandler( ex );
					}
				} );

			foreach ( var listener in listeners )
				notify.BeginInvoke( listener, callback, null );
		}

		#endregion

		#region Abstract inteface

		/// <summary>
		/// Add a new listener, unless it has already been added.
		/// </summary>
		/// <param name="listener"> The listener instance. </param>
		public abstract void AddListener( IListener listener );

		/// <summary>
		/// Remove a listener.
		/// </summary>
		/// <param name="listener"> The listener to be removed. </param>
		public abstract void RemoveListener( IListener listener );

		protected internal abstract T[] GetListeners<T>() where T : IListener;

		protected internal abstract bool UpdateOnline( bool online );

		#endregion
	}
}
