using UnityEngine;

namespace Cynevik
{
	/// Add to objects to have them self-destruct after an item trigger.
	public abstract class Destroyer : MonoBehaviour
	{
        public Trigger trigger;
        public float delay;
        public float duration;

        protected State _state = State.Idle;

        public State state
        {
			get { return _state; }
        }

        protected abstract Coroutine DoStartDestroying();

		/// <summary>
		/// Runs only from the Idle state. Repeat calls, or calls after an abort, return null and
		/// start nothing.
		/// </summary>
		public Coroutine StartDestroying()
		{
			if (_state == State.Idle)
			{
				_state = State.Started;
				return DoStartDestroying();
			}
			return null;
		}

        /// <summary>
        /// Aborting is permanent; once aborted, StartDestroying can never run.
        /// </summary>
        public void AbortDestroying()
        {
			_state = State.Aborted;
		}

		public enum Trigger
		{
			ItemPickedUp,    ///< Item collected and equipped.
			ItemExpired,     ///< Item was equipped but expired.
			ItemUsed         ///< Item's equipment was manually activated (and it expired).
		}

        public enum State
		{
			Idle,
			Started,
			Aborted
		}
	}
}
