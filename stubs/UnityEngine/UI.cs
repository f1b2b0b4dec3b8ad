// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// controls and their events. Setting Dropdown.value or Toggle.isOn to a different value calls the
// change listeners; ClearOptions and InputField.text call none, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>( T0 arg0 );

	public abstract class UnityEventBase
	{
		protected List<Delegate> listeners = new List<Delegate>();

		/// <summary>A copy whose listeners pass through the map (Instantiate points them at the clone).</summary>
		internal UnityEventBase Clone( Func<Delegate, Delegate> map )
		{
			UnityEventBase copy = (UnityEventBase) MemberwiseClone();
			copy.listeners = listeners.ConvertAll( d => map( d ) );
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener( UnityAction call ) { listeners.Add( call ); }
		public void Invoke() { foreach( UnityAction call in listeners.ToArray() ) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener( UnityAction<T0> call ) { listeners.Add( call ); }
		public void Invoke( T0 arg0 ) { foreach( UnityAction<T0> call in listeners.ToArray() ) call( arg0 ); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IBeginDragHandler { void OnBeginDrag( PointerEventData eventData ); }
	public interface IDragHandler { void OnDrag( PointerEventData eventData ); }
	public interface IEndDragHandler { void OnEndDrag( PointerEventData eventData ); }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform) transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public TextAnchor alignment;
	}

	public class Mask : Behaviour
	{
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		/// <summary>
		/// In this stub the image is read with GetComponent from the same object, unlike Unity,
		/// where Selectable.image returns the target graphic as an Image.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return on; }
			set
			{
				if( on != value )
				{
					on = value;
					onValueChanged.Invoke( value );
				}
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData( string text ) { this.text = text; }
		}

		int current;
		public List<OptionData> options = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		/// <summary>A different value, with options, is clamped to them and calls the change listeners.</summary>
		public int value
		{
			get { return current; }
			set
			{
				if( value != current && options.Count > 0 )
				{
					current = Mathf.Clamp( value, 0, options.Count - 1 );
					onValueChanged.Invoke( current );
				}
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			current = 0;
		}

		public void AddOptions( List<string> texts )
		{
			options.AddRange( texts.ConvertAll( t => new OptionData( t ) ) );
		}
	}

	public class ScrollRect : Behaviour
	{
		/// <summary>
		/// This stub makes it a plain field that starts at 1. In Unity it is worked out from the
		/// content and viewport bounds, and setting it moves the content.
		/// </summary>
		public float verticalNormalizedPosition = 1f;
	}
}
