using System;
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Type of condition that should cause the tween to be enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, the default.
		/// </summary>
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// Type of condition that should cause the tween to be disabled.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These values line up with Direction: forward is 1 and reverse is -1 in both enums.
		/// </summary>
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}

	/// <summary>
	/// In which direction should the tween be played?
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
