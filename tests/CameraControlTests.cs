/*
 * Drives the example's frame loop with typed frames in both camera kinds and compares the printed
 * "x y zoom" lines with fixed two-decimal values. Frames gives one output line per input line, so
 * output[n] is the camera after line n+1. Program.Run resets the shared static state at the start
 * of each run, so tests stay independent as long as runs do not overlap.
 */
using System.IO;
using System.Linq;
using Xunit;

// The scene and the input are the stand-in's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraControlTests
{
	// Runs typed frames through the example's frame loop; returns one "x y zoom" line a frame.
	static string[] Frames(string kind, params string[] lines)
	{
		StringWriter output = new StringWriter(), error = new StringWriter();
		// The closing newline keeps the last line, and empty strings stay as frames with nothing
		// pressed; on a nonzero status the error text becomes the failure message.
		int status = Program.Run(kind == "ortho", new StringReader(string.Join("\n", lines) + "\n"), output, error);
		Assert.True(status == 0, error.ToString());
		return output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
	}

	static string[] Blank(int count)
	{
		return Enumerable.Repeat("", count).ToArray();
	}

	// What the scripts do, on both

	[Theory]
	[InlineData("ortho", "-0.22 0.00 4.00")]
	[InlineData("perspective", "-0.17 0.00 90.00")]
	public void Drag_pans_against_the_drag(string kind, string expected)
	{
		// Frame 0 presses at the screen centre and frame 1 drags 20 px right; the camera moves
		// left.
		Assert.Equal(expected, Frames(kind, "mouse 640 360", "mouse 660 360")[1]);
	}

	[Theory]
	[InlineData("ortho", "-0.11 0.00 4.00", "-0.97 0.00 4.00")]
	[InlineData("perspective", "-0.08 0.00 90.00", "-0.73 0.00 90.00")]
	public void Release_leaves_inertia_that_slows_and_stops(string kind, string dragged, string stopped)
	{
		// output[2] differs from output[1], so the camera keeps moving after release; output[33]
		// equals output[34], so it has stopped by then.
		string[] output = Frames(kind, new[] { "mouse 640 360", "mouse 650 360" }.Concat(Blank(33)).ToArray());
		Assert.Equal(dragged, output[1]);
		Assert.NotEqual(dragged, output[2]);
		Assert.Equal(stopped, output[33]);
		Assert.Equal(stopped, output[34]);
	}

	[Theory]
	[InlineData("ortho", "touch 690 460 990 460", "0.56 0.28 3.00")]
	[InlineData("ortho", "touch 738 460 942 460", "0.02 0.01 3.96")]
	[InlineData("perspective", "touch 760 460 920 460", "-0.32 -0.16 100.00")]
	public void Pinch_zooms_about_the_fingers_centre(string kind, string pinched, string expected)
	{
		// Both fingers start 200 px apart; spreading them to 300 px takes the size from 4 to 3,
		// and narrowing them to 160 px takes the field of view from 90 to 100.
		Assert.Equal(expected, Frames(kind, "touch 740 460 940 460", pinched)[1]);
	}

	[Theory]
	[InlineData("ortho", "0.28 0.14 3.50", "0.00 0.00 4.00")]
	[InlineData("perspective", "0.00 0.00 90.00", "-0.15 -0.08 95.00")]
	public void Wheel_zooms_about_the_pointer(string kind, string zoomedIn, string zoomedOut)
	{
		// The pointer sits 200 px right of and 100 px above the centre of the 1280x720 screen.
		string[] output = Frames(kind, "pointer 840 460", "wheel 0.1", "wheel -0.1");
		Assert.Equal(zoomedIn, output[1]);
		Assert.Equal(zoomedOut, output[2]);
	}

	[Theory]
	[InlineData("ortho", "0.50 0.00 4.00|0.50 0.50 4.00|0.00 0.50 4.00|0.00 0.00 4.00|0.00 0.00 3.50|0.00 0.00 4.00")]
	[InlineData("perspective", "0.50 0.00 90.00|0.50 0.50 90.00|0.00 0.50 90.00|0.00 0.00 90.00|0.00 0.00 90.00|0.00 0.00 95.00")]
	public void Keys_pan_by_the_step_and_zoom(string kind, string expected)
	{
		string[] output = Frames(kind, "set keyboardPanStep 0.5 key RightArrow", "key UpArrow", "key LeftArrow", "key DownArrow", "key X", "key Z");
		Assert.Equal(expected, string.Join("|", output));
	}

	[Theory]
	[InlineData("ortho", new[] { "key X", "key X", "key X", "key X", "key X", "key X", "key X" }, "0.00 0.00 1.00")]
	[InlineData("ortho", new[] { "key Z" }, "0.00 0.00 4.00")]
	[InlineData("ortho", new[] { "set orthoSizeMax 6 key Z", "key Z", "key Z" }, "0.00 0.00 4.50")]
	[InlineData("perspective", new[] { "key X" }, "0.00 0.00 90.00")]
	[InlineData("perspective", new[] { "set maxFOV 100 key Z", "key Z", "key Z" }, "0.00 0.00 100.00")]
	[InlineData("perspective", new[] { "key Z", "key Z", "key Z", "key Z", "key Z" }, "0.00 0.00 110.00")]
	public void Zoom_stops_at_its_limits_and_at_the_world_width(string kind, string[] frames, string expected)
	{
		// Last() is the camera after the final frame; with orthoSizeMax at 6, three Z presses
		// still stop at 4.50, below that maximum.
		Assert.Equal(expected, Frames(kind, frames).Last());
	}

	[Theory]
	[InlineData("ortho", "1.26 1.23 4.00", "-1.26 -1.23 4.00")]
	[InlineData("perspective", "3.04 2.23 90.00", "-3.04 -2.23 90.00")]
	public void The_view_stays_inside_the_world(string kind, string topRight, string bottomLeft)
	{
		// One Right and one Up reach the top-right bound; two Left and one Down then reach the
		// bottom-left, its mirror about 0.
		string[] output = Frames(kind, "key RightArrow", "key UpArrow", "key LeftArrow", "key LeftArrow", "key DownArrow");
		Assert.Equal(topRight, output[1]);
		Assert.Equal(bottomLeft, output[4]);
	}

	[Theory]
	[InlineData("ortho", "-1.11 0.00 4.00")]
	[InlineData("perspective", "-0.83 0.00 90.00")]
	public void A_press_that_starts_on_the_UI_does_not_pan(string kind, string outside)
	{
		// The UI covers x 0 to 400 and y 0 to 200; a drag starting inside it at (100, 50) leaves
		// the camera at 0, while one starting at x 500 pans.
		string[] output = Frames(kind, "ui 0 0 400 200", "mouse 100 50", "mouse 300 50", "", "mouse 500 50", "mouse 600 50");
		Assert.StartsWith("0.00 0.00 ", output[2]);
		Assert.Equal(outside, output[5]);
	}

	[Theory]
	[InlineData("ortho", "", "1.26 0.00 4.00", "0.37 0.00 4.00")]
	[InlineData("perspective", "", "3.04 0.00 90.00", "2.37 0.00 90.00")]
	[InlineData("ortho", "set checkResolution false orient LandscapeLeft", "1.26 0.00 4.00", "0.37 0.00 4.00")]
	[InlineData("perspective", "set checkResolution false orient Portrait", "3.04 0.00 90.00", "2.37 0.00 90.00")]
	public void A_screen_change_is_clamped_at_the_next_half_second_check(string kind, string change, string before, string after)
	{
		// Frame 1 widens the screen to 1440; frame n runs at n/60 s, so output[29], the 30th
		// frame, is the first at 0.5 s.
		string[] output = Frames(kind, new[] { "key RightArrow", "screen 1440 720 " + change }.Concat(Blank(28)).ToArray());
		Assert.Equal(before, output[28]);
		Assert.Equal(after, output[29]);
	}

	// The rules beneath it

	[Theory]
	[InlineData("ortho")]
	[InlineData("perspective")]
	public void A_move_of_5_px_or_less_does_not_pan(string kind)
	{
		// The move from (640, 360) to (644, 363) is 5 px long, 3 by 4.
		Assert.StartsWith("0.00 0.00 ", Frames(kind, "mouse 640 360", "mouse 644 363")[1]);
	}

	[Theory]
	[InlineData("ortho")]
	[InlineData("perspective")]
	public void Holding_still_over_10_frames_before_release_leaves_no_inertia(string kind)
	{
		string[] drag = { "mouse 640 360", "mouse 660 360" };
		// Each run is a two-frame drag, 11 or 12 held frames and one release frame: in the first,
		// output[13] still moves; in the second, output[14] does not.
		string[] eleven = Frames(kind, drag.Concat(Enumerable.Repeat("mouse 660 360", 11)).Concat(Blank(1)).ToArray());
		string[] twelve = Frames(kind, drag.Concat(Enumerable.Repeat("mouse 660 360", 12)).Concat(Blank(1)).ToArray());
		Assert.NotEqual(eleven[12], eleven[13]);
		Assert.Equal(twelve[13], twelve[14]);
	}

	[Theory]
	[InlineData("ortho")]
	[InlineData("perspective")]
	public void A_second_finger_turns_a_pan_into_a_pinch_without_inertia_and_lifting_it_pans_again(string kind)
	{
		// The camera keeps its post-drag position through frame 4, so the pinch leaves no inertia;
		// lifting a finger must then pan like a fresh drag.
		string[] pinched = Frames(kind, "mouse 640 360", "mouse 660 360", "touch 660 360 760 360", "", "");
		Assert.Equal(pinched[1], pinched[4]);
		string[] lifted = Frames(kind, "touch 540 360 740 360", "mouse 540 360", "mouse 560 360");
		Assert.Equal(Frames(kind, "mouse 540 360", "mouse 560 360")[1], lifted[2]);
	}

	[Theory]
	[InlineData("ortho", "set checkResolution false orient FaceUp")]
	[InlineData("ortho", "set checkResolution false set checkOrientation false orient Portrait")]
	[InlineData("perspective", "set checkResolution false orient FaceDown")]
	[InlineData("perspective", "set checkResolution false set checkOrientation false orient Portrait")]
	public void A_screen_change_is_left_when_its_check_is_off_or_the_device_lies_flat(string kind, string change)
	{
		string[] output = Frames(kind, new[] { "key RightArrow", "screen 1440 720 " + change }.Concat(Blank(60)).ToArray());
		// Sixty idle frames pass the half-second checks, yet the last line equals the first: no
		// clamp took place.
		Assert.Equal(output[0], output.Last());
	}

	// The frame loop's input

	[Theory]
	[InlineData("bogus", "bogus")]
	[InlineData("key Y", "key")]
	[InlineData("set zoom 1", "zoom")]
	[InlineData("mouse 1", "1")]
	public void A_word_or_value_it_cannot_read_stops_with_status_1(string line, string named)
	{
		StringWriter error = new StringWriter();
		// The single line needs no trailing newline; 'mouse 1' names '1' because the y value after
		// it is missing.
		Assert.Equal(1, Program.Run(true, new StringReader(line), new StringWriter(), error));
		Assert.Contains("'" + named + "'", error.ToString());
	}

	[Fact]
	public void No_camera_kind_is_a_usage_error()
	{
		Assert.Equal(2, Program.Main(new string[0]));
	}
}
