/*
 * Drives GameScene through the host's text commands and checks the board rules. These cover the
 * empty outer ring and paired kinds on a new board, selecting and deselecting, matches and
 * mismatches, compaction per level, reshuffling, hints, level advance and the three-segment path
 * limit. Board and Set write map and sprites directly to stage a layout before clicking.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest {
	[Fact]
	public void NewBoardHoldsEvenKindsInsideAnEmptyRingAndMovesTheLevelOn () {
		// With 5 stored beforehand, the final assertion expects building the board to leave 1
		// stored.
		PlayerPrefs.SetInt ("levelGame", 5);
		Start ();
		int[,] map = control.map;
		// An 11 by 18 grid. Its inside, 9 by 16, gives 144 cells, each expected to hold a kind
		// from 0 to 35.
		var cells = from r in Enumerable.Range (0, 11) from c in Enumerable.Range (0, 18) select (r, c);
		var ring = cells.Where (p => p.r == 0 || p.r == 10 || p.c == 0 || p.c == 17);
		Assert.All (ring, p => Assert.Equal (-1, map[p.r, p.c]));
		var tiles = cells.Except (ring).Select (p => map[p.r, p.c]).ToList ();
		Assert.Equal (144, tiles.Count (k => k >= 0 && k < 36));
		// Each kind appears an even number of times, so every tile has a possible partner.
		Assert.All (tiles.GroupBy (k => k), g => Assert.Equal (0, g.Count () % 2));
		Assert.Equal (144, control.NumItem);
		Assert.Equal (144, control.lsBgItem.Values.Count (b => b.GetComponent<SpriteRenderer> ().sprite != null));
		Assert.Equal (1, PlayerPrefs.GetInt ("levelGame"));
	}

	[Fact]
	public void ClickSelectsAndDeselectsAndAnEmptiedCellTakesNoClick () {
		Start ();
		Run ("click 1 1");
		Assert.Equal ((1, 1), (control.POS1.R, control.POS1.C));
		Assert.Equal (1, Count ("bgclick"));
		Run ("click 1 1");
		Assert.Null (control.POS1);
		Assert.Equal (0, Count ("bgclick"));
		// Emptying a cell with -1 should make it ignore clicks: no selection and no highlight.
		Set (2, 2, -1);
		Run ("click 2 2");
		Assert.Null (control.POS1);
		Assert.Equal (0, Count ("bgclick"));
	}

	[Fact]
	public void MatchRemovesThePairScoresPlaysAndDrawsTheLineForAMoment () {
		Start ();
		// Two 7s on row 2 with empty cells between them, plus a pair of 1s so the match doesn't
		// clear the board.
		Board (2, 2, 7, 2, 5, 7, 8, 8, 1, 8, 12, 1);
		Run ("click 2 2", "click 2 5");
		Assert.Equal (-1, control.map[2, 2]);
		Assert.Equal (-1, control.map[2, 5]);
		Assert.Equal (100, PlayerPrefs.GetInt ("Score"));
		Assert.Contains ("bg4 sound plays", output.ToString ());
		// Nine line objects show right after the match, and none remain 25 frames later.
		Assert.Equal (9, Count ("line"));
		Run ("wait 25");
		Assert.Equal (0, Count ("line"));
	}

	[Fact]
	public void MismatchAndPairWithoutPathBothStay () {
		Start ();
		// A 2 by 2 block of 3s and 4s. The side neighbours differ, and every route of up to three
		// segments between the diagonal 3s crosses a 4.
		Board (5, 5, 3, 5, 6, 4, 6, 5, 4, 6, 6, 3);
		Run ("click 5 5", "click 5 6");
		Assert.Contains ("SoundFail sound plays", output.ToString ());
		Assert.Null (control.POS1);
		Run ("click 5 5", "click 6 6");
		Assert.Null (control.POS1);
		Assert.Equal (new[] { 3, 4, 4, 3 }, new[] { control.map[5, 5], control.map[5, 6], control.map[6, 5], control.map[6, 6] });
		Assert.Equal (4, control.NumItem);
	}

	[Theory]
	[InlineData (2, 2, 1, 5, 1)]
	[InlineData (3, 2, 16, 5, 16)]
	[InlineData (4, 1, 10, 2, 10)]
	[InlineData (5, 9, 10, 8, 10)]
	public void EachLevelCompactsItsOwnWay (int level, int r0, int c0, int r1, int c1) {
		PlayerPrefs.SetInt ("levelGame", level - 1);
		Start ();
		// 7s at (2,3) and (2,8), and 9s at (2,10) and (5,10). After the 7s go, the 9s should sit
		// at the level's cells, for example (2,1) and (5,1) for level 2. Exactly two tiles remain,
		// and the sprites follow the map.
		Board (2, 3, 7, 2, 8, 7, 2, 10, 9, 5, 10, 9);
		Run ("click 2 3", "click 2 8");
		Assert.Equal (9, control.map[r0, c0]);
		Assert.Equal (9, control.map[r1, c1]);
		Assert.Equal (2, Enumerable.Range (0, 11 * 18).Count (i => control.map[i / 18, i % 18] != -1));
		Assert.Null (control.lsBgItem[new Vector2 (2, 3)].GetComponent<SpriteRenderer> ().sprite);
		Assert.NotNull (control.lsBgItem[new Vector2 (r0, c0)].GetComponent<SpriteRenderer> ().sprite);
	}

	[Fact]
	public void BoardWithNoMoveLeftIsReshuffled () {
		Start ();
		// Removing the 7s leaves only the blocked 3/4 block. It is expected to be rearranged into
		// a playable layout of the same four kinds, without counting as a win.
		Board (2, 2, 7, 2, 4, 7, 5, 5, 3, 5, 6, 4, 6, 5, 4, 6, 6, 3);
		Run ("click 2 2", "click 2 4");
		int[] block = { control.map[5, 5], control.map[5, 6], control.map[6, 5], control.map[6, 6] };
		Assert.Equal (new[] { 3, 3, 4, 4 }, block.OrderBy (k => k));
		Assert.True (control.CheckIsAvailable ());
		Assert.Equal (0, PlayerPrefs.GetInt ("isWin"));
	}

	[Fact]
	public void HintedPairMatches () {
		Start ();
		Run ("hint");
		// Highlighted turns the two hint highlights into cells. Clicking those cells should score
		// 100 and leave 142 tiles.
		var hinted = host.Highlighted ();
		Assert.Equal (2, hinted.Count);
		Assert.Equal (control.map[(int)hinted[0].x, (int)hinted[0].y], control.map[(int)hinted[1].x, (int)hinted[1].y]);
		Run ("click " + hinted[0].x + " " + hinted[0].y, "click " + hinted[1].x + " " + hinted[1].y);
		Assert.Equal (100, PlayerPrefs.GetInt ("Score"));
		Assert.Equal (142, control.NumItem);
		// A touching pair walled in by single tiles has only the direct line.
		Board (5, 5, 7, 5, 6, 7, 4, 5, 1, 4, 6, 2, 6, 5, 3, 6, 6, 4, 5, 4, 5, 5, 7, 6);
		Run ("hint");
		Assert.Equal (new[] { new Vector2 (5, 5), new Vector2 (5, 6) }, host.Highlighted ());
	}

	[Fact]
	public void ScoreTextShowsTheStoredScore () {
		PlayerPrefs.SetInt ("Score", 300);
		Start ();
		Assert.Equal ("300", GameObject.Find ("txtSocre").GetComponent<TextMesh> ().text);
	}

	[Fact]
	public void ClearedBoardLoadsGameSceneAtTheNextLevel () {
		Start ();
		Board (2, 2, 7, 2, 4, 7);
		// The extra wait supplies the frame in which the requested GameScene load runs. The
		// rebuilt board has 144 tiles, with level 2 stored.
		Run ("click 2 2", "click 2 4", "wait 1");
		Assert.Contains ("scene GameScene loaded", output.ToString ());
		Assert.Equal (2, PlayerPrefs.GetInt ("levelGame"));
		Assert.Equal (144, control.NumItem);
	}

	// On a full board, the cells listed as row, column pairs are emptied to open a path.
	[Theory]
	[InlineData (5, 5, 5, 7, 2, new[] { 5, 6 })]
	[InlineData (5, 5, 6, 6, 3, new[] { 5, 6 })]
	[InlineData (5, 5, 7, 6, 4, new[] { 6, 5, 6, 6 })]
	[InlineData (1, 1, 9, 1, 4, new int[0])]
	[InlineData (5, 5, 7, 7, 0, new[] { 5, 6, 6, 6, 6, 7 })]
	public void PathHasAtMostThreeSegments (int r0, int c0, int r1, int c1, int points, int[] empty) {
		Start ();
		for (int i = 0; i < empty.Length; i += 2) {
			Set (empty[i], empty[i + 1], -1);
		}
		Set (r0, c0, 7);
		Set (r1, c1, 7);
		// POS1 holds the first cell, as a selection would, before CheckpairOnly is called.
		control.POS1 = new Vec2 (r0, c0);
		LPath path = control.CheckpairOnly (new Vec2 (r0, c0), new Vec2 (r1, c1));
		Assert.Equal (points, path == null ? 0 : path.points.Count);
	}
}
