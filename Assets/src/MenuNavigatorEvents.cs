/*
 * Relays MenuNavigator events for one menu. While enabled, it subscribes to the navigator
 * singleton and forwards only events about its own MenuElements, tracking Show and Hide from them.
 * OnMenuReady fires from Start if the menu is already shown, and on every later show.
 * MenuNavigatorEventsWithBehaviour passes Unity lifecycle calls to a relay created with no
 * element, so SetElement is needed before anything matches.
 */
using UnityEngine;

public class MenuNavigatorEvents
{
	private enum States
	{
		Hide,
		Show
	}

	#region variables

	public MenuNavigator.OnMenuDgt OnMenuReady;
	public MenuNavigator.OnMenuDgt OnMenuShow;
	public MenuNavigator.OnMenuDgt OnMenuHide;
	public MenuNavigator.OnMenuDgt OnMenuHided;

	private States currentState;
	private bool start;

	private MenuElements m_element;

	#endregion

	public MenuNavigatorEvents()
	{
		m_element = null;
	}

	public MenuNavigatorEvents(MenuElements element)
	{
		m_element = element;
	}

	/// <summary>
	/// True only after OnStart has run and the last matching event was a show.
	/// </summary>
	public bool isActive
	{
		get { return start && currentState == States.Show; }
	}

	public void SetElement(MenuElements element)
	{
		m_element = element;
	}

	public void OnStart()
	{
		start = true;

		if(OnMenuReady != null && isActive)
		{
			OnMenuReady(m_element);
		}
	}

	public void OnEnable()
	{
		// If no navigator instance exists yet, nothing is subscribed and this relay hears no
		// events until it is enabled again.
		MenuNavigator menuNavigator = MenuNavigator.Instance();
		if(menuNavigator != null)
		{
			menuNavigator.OnMenuShowed += MenuShowed;
			menuNavigator.OnMenuHide += MenuHide;
			menuNavigator.OnMenuHided += MenuHided;
		}
	}

	public void OnDisable()
	{
		MenuNavigator menuNavigator = MenuNavigator.Instance();
		if(menuNavigator != null)
		{
			menuNavigator.OnMenuShowed -= MenuShowed;
			menuNavigator.OnMenuHide -= MenuHide;
			menuNavigator.OnMenuHided -= MenuHided;
		}

		// Disabling marks the menu hidden, so isActive stays false until the next matching
		// OnMenuShowed.
		currentState = States.Hide;
	}

	private void MenuShowed (MenuElements element)
	{
		if(m_element == element)
		{
			currentState = States.Show;

			if(OnMenuShow != null)
			{
				OnMenuShow(m_element);
			}

			if(OnMenuReady != null && isActive)
			{
				OnMenuReady(m_element);
			}
		}
	}

	private void MenuHide (MenuElements element)
	{
		if(m_element == element && OnMenuHide != null)
		{
			OnMenuHide(m_element);
		}
	}

	private void MenuHided (MenuElements element)
	{
		if(m_element != element)
			return;

		currentState = States.Hide;

		if(OnMenuHided != null)
		{
			OnMenuHided(m_element);
		}
	}
}

public class MenuNavigatorEventsWithBehaviour : MonoBehaviour
{
	public MenuNavigatorEvents events;

	void Awake ()
	{
		events = new MenuNavigatorEvents();
	}

	void Start () 
	{
		events.OnStart();
	}

	public void OnEnable()
	{
		events.OnEnable();
	}

	public void OnDisable()
	{
		events.OnDisable();
	}

	public void SetElement(MenuElements element)
	{
		events.SetElement(element);
	}
}
