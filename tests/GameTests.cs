/*
 * Plays the game through the host's commands and frames and checks what a player would get, with
 * console output captured for each test. The helpers build on Program.command: start loads level 1
 * and runs one frame, press turns a world point into screen pixels through the tracker's camera,
 * and draw and win make and then pick a creature, each followed by frames. The scene tests begin
 * by loading a level, directly or through Main, and the asserted frame counts depend on the exact
 * order of presses and waits. The Path tests at the end use no scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs, played through the host's levels and the stand-in's frame loop. The engine's state is
/// static, so the tests of this one class run one after another.
/// </summary>
public class GameTests {
	StringWriter output = new StringWriter();

	public GameTests(){
		// Set in the constructor, so each test instance writes to a fresh, empty writer.
		Console.SetOut(output);
	}

	void run(string line){
		// Splits on single spaces without dropping empty entries, so the line must be well formed;
		// a false return from command fails the test.
		Assert.True(Program.command(line.Split(' ')));
	}

	void start(){
		Program.load(1);
		// This first frame sends Start to every new component before any input arrives.
		Program.frame();
	}

	void press(Vector3 world){
		// Example: with the camera at (0,0,-10), world (1,0.5) becomes screen (900,500); the z
		// part is not sent.
		Vector3 s = Program.tracker.cam.WorldToScreenPoint(world);
		run("press " + s.x + " " + s.y);
	}

	// One point drawn on the creation screen, then the pan to the find screen.
	pathFollower draw(){
		// Screen centre, which is world (17,0) while the camera sits at x 17; ten more frames pass
		// before the newest creature is taken.
		run("press 800 450");
		run("wait 10");
		return Program.creatures().Last();
	}

	void win(){
		// MouseDown gives the press to the last matching object in scene order.
		press(Program.creatures().Last().transform.position);
		run("wait 10");
	}

	// Presses a corner of an older creature that the newest does not cover.
	void pickOlder(){
		List<pathFollower> all = Program.creatures();
		Transform newest = all.Last().transform;
		foreach (pathFollower older in all.Take(all.Count - 1)){
			// 0.45 of the scale keeps the corner just inside the older box, whose half width is
			// 0.5 of the scale; corners inside the newest box are skipped, since the later object
			// would take the press. If no corner qualifies, nothing is pressed.
			float half = older.transform.localScale.x * 0.45f;
			for (int corner = 0; corner < 4; corner++){
				Vector3 p = older.transform.position + new Vector3(corner % 2 == 0 ? half : -half, corner < 2 ? half : -half, 0);
				if (Math.Abs(p.x - newest.position.x) > newest.localScale.x / 2 || Math.Abs(p.y - newest.position.y) > newest.localScale.y / 2){
					press(p);
					return;
				}
			}
		}
	}

	int dots(){
		return Engine.scene.Count(g => g.name == "dot");
	}

	int[] audibleMusic(){
		MouseTracker t = Program.tracker;
		AudioSource[] music = {t.music1, t.music2, t.music3, t.music4, t.music5, t.music6};
		// Returns the numbers of the tracks with volume above zero, counting from 1 as status
		// does.
		return Enumerable.Range(1, 6).Where(i => music[i - 1].volume > 0).ToArray();
	}

	float hintAlpha(){
		// The test fails unless both hints share one alpha.
		Assert.Equal(Program.tracker.tutorial1.renderer.material.color.a, Program.tracker.tutorial2.renderer.material.color.a);
		return Program.tracker.tutorial1.renderer.material.color.a;
	}

	[Fact]
	public void SplashShowsThreeSecondsThenLoadsTheGame(){
		Program.load(0);
		// The clock reads k/60 during frame k, so the level change is asserted only after the
		// 181st frame.
		run("wait 180");
		Assert.Equal(0, Application.loadedLevel);
		run("wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains(Engine.scene, g => g.GetComponent<MouseTracker>() != null);
		Assert.Equal("bye", output.ToString().Trim());
	}

	[Fact]
	public void DragOnTheCreationScreenMakesACreatureAndPansToFind(){
		start();
		// Three points 100 pixels apart on each axis, each given one frame with the mouse held,
		// then a release frame.
		run("press 700 400 800 450 900 500");
		Assert.Contains("sound drawSFX", output.ToString());
		Assert.Equal(3, dots());
		pathFollower creature = Assert.Single(Program.creatures());
		Assert.Equal(3, creature.path.length());
		Assert.InRange(Program.tracker.cam.transform.position.x, 1, 16);
		// A press during the pan draws nothing either.
		run("press 800 450");
		run("wait 10");
		Assert.Equal(new Vector3(0, 0, -10), Program.tracker.cam.transform.position);
		Assert.Equal(0, dots());

		// A press on the find screen, away from the creature, draws nothing.
		Vector3 c = creature.transform.position;
		// A corner of the view on the side opposite the creature, inside the ±8 by ±4.5 area
		// around camera x 0.
		press(new Vector3(c.x > 0 ? -7.9f : 7.9f, c.y > 0 ? -4.4f : 4.4f, 0));
		run("wait 10");
		Assert.Single(Program.creatures());
		Assert.Equal(0, dots());
		Assert.Equal(0, Program.tracker.cam.transform.position.x);
	}

	[Fact]
	public void CreatureIsRescaledOnceInsideTheAreaThenRunsBackAndForth(){
		start();
		run("press 700 400 800 450 900 500");
		pathFollower creature = Program.creatures()[0];
		Path path = creature.path;
		Assert.True(creature.renderer.enabled);
		float scale = path.size.x / 2;
		Assert.InRange(scale, 0.5f, 1.3f);
		Assert.Equal(scale, path.size.y, 0.0001f);
		for (int i = 0; i < path.length(); i++){
			Assert.InRange(path.at(i).x, -8, 8);
			Assert.InRange(path.at(i).y, -4.5f, 4.5f);
		}
		Vector3 size = path.size;
		// Expected path index for each of the next twelve frames.
		foreach (int i in new int[] {0, 1, 1, 2, 2, 1, 1, 0, 0, 0, 0, 1}){
			Program.frame();
			Assert.Equal(path.at(i), creature.transform.position);
		}
		Assert.Equal(size, path.size);
	}

	[Fact]
	public void PickingTheNewestCreatureWinsShrinksAndPansBack(){
		start();
		draw();
		win();
		Assert.Contains("sound winSFX", output.ToString());
		// 2.25 is 2.5 times 0.9, the same rule the music test traces.
		Assert.Equal(2.25f, Program.creatures()[0].transform.localScale.x, 4);
		Assert.Equal(0.4f, hintAlpha(), 4);
		Assert.Equal(17, Program.tracker.cam.transform.position.x);
	}

	[Fact]
	public void WrongPickPopsEveryCreatureInTurnThenResets(){
		start();
		for (int i = 0; i < 3; i++){
			draw();
			win();
		}
		draw();
		pickOlder();
		// Eight frames after the wrong pick all four creatures remain; the ninth frame removes the
		// first, and the pop sounds then cycle through 1, 2, 3 and back to 1.
		run("wait 8");
		Assert.Equal(4, Program.creatures().Count);
		run("wait 1");
		Assert.Equal(3, Program.creatures().Count);
		run("wait 30");
		Assert.Empty(Program.creatures());
		string[] pops = output.ToString().Split('\n').Where(l => l.StartsWith("sound pop")).ToArray();
		Assert.Equal(new[] {"sound pop1", "sound pop2", "sound pop3", "sound pop1"}, pops);
		run("wait 21");
		Assert.Equal(17, Program.tracker.cam.transform.position.x);
		Assert.Equal(new[] {1}, audibleMusic());
		// After the reset, the first new creature starts again at scale 2.5.
		Assert.Equal(2.5f, draw().transform.localScale.x);
		Assert.Single(Program.creatures());
	}

	[Fact]
	public void HintsFadeOnlyOnANewRecordOrFromThree(){
		start();
		draw();
		win();
		draw();
		win();
		draw();
		pickOlder();
		run("wait 60");
		draw();
		win();
		// 0.16, 0.064 and 0.0256 are 0.4 to the second, third and fourth power, so the asserts
		// count how many wins brought a fade.
		Assert.Equal(0.16f, hintAlpha(), 4);
		draw();
		win();
		draw();
		win();
		Assert.Equal(0.064f, hintAlpha(), 4);
		draw();
		pickOlder();
		run("wait 70");
		draw();
		win();
		Assert.Equal(0.0256f, hintAlpha(), 4);
	}

	[Fact]
	public void MusicFollowsTheCountAndTheScaleStopsAtItsFloor(){
		start();
		// Track k first sounds while creature n = 1, 2, 4, 7, 10 or 15 is drawn.
		int[] track = {1, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 5, 5, 6};
		float scale = 2.5f;
		for (int n = 1; n <= 15; n++){
			draw();
			Assert.Equal(new[] {track[n - 1]}, audibleMusic());
			win();
			// 2.5·0.9^10 ≈ 0.872 still exceeds the floor, while 2.5·0.9^11 ≈ 0.785 does not, so
			// the scale stays at 0.8 from the eleventh win on.
			scale = Math.Max(scale * 0.9f, 0.8f);
			Assert.All(Program.creatures(), c => Assert.Equal(scale, c.transform.localScale.x, 4));
		}
	}

	[Fact]
	public void EscapeQuits(){
		// The frame run by esc sets quitting, so Main stops before it reads the last line and
		// prints four lines in all.
		Console.SetIn(new StringReader("wait 181\nhello\nesc\nwait 1\n"));
		Program.Main();
		string[] lines = output.ToString().Trim().Split('\n');
		Assert.Equal(4, lines.Length);
		Assert.StartsWith("commands:", lines[2]);
		Assert.StartsWith("level 1 | creation screen", lines[3]);
		Assert.True(Application.quitting);
	}

	[Fact]
	public void PathKeepsARunningBox(){
		Path path = new Path();
		path.add(new Vector3(1, 2, 0));
		Assert.Equal(new Vector3(1, 2, 0), path.center);
		Assert.Equal(new Vector3(0, 0, 0), path.size);
		// Min (1,-2) and max (3,2); the centre is their midpoint and the size is their difference.
		path.add(new Vector3(3, -2, 0));
		path.add(new Vector3(2, 0, 0));
		Assert.Equal(new Vector3(1, -2, 0), path.min);
		Assert.Equal(new Vector3(3, 2, 0), path.max);
		Assert.Equal(new Vector3(2, 0, 0), path.center);
		Assert.Equal(new Vector3(2, 4, 0), path.size);
	}

	[Fact]
	public void PathTranslateAndScaleMovesPointsAndBox(){
		Path path = new Path();
		path.add(new Vector3(0, 0, 0));
		path.add(new Vector3(2, 1, 0));
		// Both points and the box move together; the size doubles from (2,1) to (4,2).
		path.translateAndScale(new Vector3(1, 1, 0), new Vector3(2, 2, 1));
		Assert.Equal(new Vector3(0, 0.5f, 0), path.at(0));
		Assert.Equal(new Vector3(4, 2.5f, 0), path.at(1));
		Assert.Equal(new Vector3(0, 0.5f, 0), path.min);
		Assert.Equal(new Vector3(4, 2.5f, 0), path.max);
		Assert.Equal(new Vector3(2, 1.5f, 0), path.center);
		Assert.Equal(new Vector3(4, 2, 0), path.size);
	}

	[Fact]
	public void PathFitsIntoABoxBySmallerFactor(){
		Path path = new Path();
		path.add(new Vector3(0, 0, 0));
		path.add(new Vector3(2, 1, 0));
		// The fit factors are 4/2 and 4/1; the smaller, 2, keeps the shape, so the points land at
		// (0,1) and (4,3) while the box becomes the whole target.
		path.transformUsingBoundries(new Vector3(0, 0, 0), new Vector3(4, 4, 0));
		Assert.Equal(new Vector3(0, 1, 0), path.at(0));
		Assert.Equal(new Vector3(4, 3, 0), path.at(1));
		Assert.Equal(new Vector3(0, 0, 0), path.min);
		Assert.Equal(new Vector3(4, 4, 0), path.max);
		Assert.Equal(new Vector3(2, 2, 0), path.center);
		Assert.Equal(new Vector3(4, 4, 0), path.size);
	}
}
