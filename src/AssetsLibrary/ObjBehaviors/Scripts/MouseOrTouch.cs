using UnityEngine;
using System;

namespace AnimationOrTween
{
	/// <summary>
	/// Trigger types that determine when the tween activates.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Single-press or single-hover trigger.
		/// </summary>

		OnClick,
		OnHover,
		OnPress,

		/// <summary>
		/// Same as above but with added checks for true/false states.
		/// </summary>

		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,

		/// <summary>
		/// Keypress trigger, e.g. KeyCode.Space.
		/// </summary>

		OnActivate,
		OnActivateTrue,
		OnActivateFalse,

		/// <summary>
		/// Add new triggers implicitly at the bottom. This is required to make it backwards compatible!
		/// </summary>

		OnDoubleClick,
		/// <summary>
		/// OnDoubleClick is 10, so this is 11. Moving any member renumbers all later ones.
		/// </summary>
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// What to do if the object is currently disabled.
	/// Originally implemented for the sake of Punch&Hold functionality.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// What to do after the tween has finished.
	/// Used for Punch&Hold functionality.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Direction to animate the tween in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, so negating a value flips the direction, and Toggle,
		/// at 0, stays put.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
