/*
 * Shows popup messages one at a time, in the order they were queued, through a single scene
 * instance that the static Show method uses. Show queues a message and tries to display it. The
 * popup's button runs the current message's callback, hides the popup and displays the next queued
 * message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class MessageBox : MonoBehaviour {
		/// <summary>
		/// The first instance to wake keeps this reference, and any later instance destroys itself.
		/// Show uses this reference directly, so calling Show before any instance has woken throws.
		/// </summary>
		private static MessageBox Singleton;
		
		[SerializeField] private UIAlphaAnimator _alphaAnimator;
		[SerializeField] private Text             _descriptionText;
		[SerializeField] private Text             _titleText;

		/// <summary>
		/// Null while no popup is shown. GetNextTask displays a message only when this is null,
		/// which keeps messages to one at a time.
		/// </summary>
		private Message? _currentTask;
		
		private Queue<Message> _tasks;

		public struct Message {
			public Action ButtonClick;
			public string Title;
			public string Description;

			/// <summary>
			/// The shorter constructors default the title to "" and the callback to null, and
			/// OnButtonClick skips a null callback.
			/// </summary>
			public Message(string description) : this("", description) { /* Empty */}
			public Message(string title, string description) : this(null, title, description) { /* Empty */}

			public Message(Action buttonClick, string title, string description) {
				ButtonClick = buttonClick;
				Title = title;
				Description = description;
			}
		}

		private void Awake() {
			if (Singleton) {
				Destroy(gameObject);
				return;
			}

			Singleton = this;
			_tasks    = new Queue<Message>();
		}

		public static void Show(Message message) {
			Singleton._tasks.Enqueue(message);
			Singleton.GetNextTask();
		}

		private void GetNextTask() {
			// Runs after each Show and after each close, and does nothing while a message is
			// showing or the queue is empty.
			if (_currentTask.HasValue) return;
			if (_tasks.Count == 0)     return;

			var nextTask = _tasks.Dequeue();
			_titleText.text       = nextTask.Title;
			_descriptionText.text = nextTask.Description;
			
			SetPopupVisible(true);

			_currentTask = nextTask;
		}

		private void SetPopupVisible(bool visible) {
			_alphaAnimator.SetGroupEnabled(visible);
		}

		public void OnButtonClick() {
			if (!_currentTask.HasValue) return;
			
			// The callback runs while the current message is still set. A message it shows is
			// therefore queued and then displayed by the GetNextTask call below.
			_currentTask.Value.ButtonClick?.Invoke();
			_currentTask = null;
			
			SetPopupVisible(false);
			GetNextTask();
		}
	}
}
