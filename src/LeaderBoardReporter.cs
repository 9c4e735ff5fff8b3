/*
 * Holds twenty fixed best-stage leaderboard identifiers in a private static array. The first is
 * the plain best stage, and each of the others adds a suffix to it.
 */
using UnityEngine;
using Data;
using protocol.game;

public class LeaderBoardReporter {
	static string[] bestStageIds = new string[] {
		"beststage",
		"beststage3poppingstar",
		"beststagebonusmatch",
		"beststagepenguinrescue",
		"beststageshootingstar",
		"beststagebigbang",
		"beststageufo",
		"beststageicecream",
		"beststagejollyfish",
		"beststagestardust1",
		"beststagebubble",
		"beststagestardust2",
		"beststagemovebomb",
		"beststagecage",
		"beststageshiningcube",
		"beststagecolorstardust",
		"beststagefullmoon",
		"beststageaurorabomb",
		"beststagefrozenstar",
		"beststagevarietypopstar",
	};

}
