/*
 * Plays whole games through the Play driver, throwing each end's marked stone until the result. It
 * then checks the result messages and the return to the title, and that the captured console shows
 * no exception.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void SingleGamePlaysToTheResultAndBack()
	{
		Play.Start(3);
		Play.ToGame("StartSingle");
		Play.ToResult();
		Assert.Contains("text Text_Message_P1: End - ", Play.Look());
		Play.Do("click Title", "wait 2");
		Assert.Equal(Game.SCENE.TITLE, Game.scene);
		Play.NoException();
	}

	[Fact]
	public void VersusGamePlaysToTheResultAndTheTitleShowsIt()
	{
		Play.Start(3);
		Play.ToGame("StartVersus");
		string look = Play.Look();
		Assert.Contains("text Text_Message_P1: Player 1's turn", look);
		Assert.Contains("signboard: TurnP1", look);
		Assert.Contains("text Text_End_P2: End 1/5", look);
		Play.ToResult();
		look = Play.Look();
		Assert.Contains("YOU WIN!", look);
		Assert.Contains("YOU LOSE!", look);
		Play.Do("click Title", "wait 2");
		// The title keeps the latest versus score as two numbers, so it is matched by pattern.
		Assert.Matches("text Text_ScoreVersus: Latest \\d+ - \\d+", Play.Look());
		Play.NoException();
	}
}
