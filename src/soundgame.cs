/*
 * Names the game's sound effects, one per event such as passing a level.
 */
using UnityEngine;

public enum SoundGame {
	tapSelect,
	passLevel,
	passSong,
	openRight,
	tapDelAlpha,
	winCD,
	wrong
}
