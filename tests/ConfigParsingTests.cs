/*
 * Checks that SimInit's section parsers fill ship, crane, container and vehicle parse records from
 * lists of text lines. They should return 0 on success and a negative code for a malformed line.
 * Each test gets a parser from a reset host, passes a section name, the lines and an empty record,
 * then reads the record's fields.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Job 12: SimInit's section parsers read the port configuration.</summary>
public class ConfigParsingTests
{
	static SimInit Parser()
	{
		// Resetting first discards objects left by earlier tests before the Master object and its
		// SimInit are created.
		Host.Reset();
		return new GameObject("Master").AddComponent<SimInit>();
	}

	/// <summary>
	/// The cast hands the strings over as the array's elements.
	/// </summary>
	static UnityScript.Lang.Array Lines(params string[] lines) { return new UnityScript.Lang.Array((object[])lines); }

	[Fact]
	public void ParseShipReadsPositionHeadingAndContainerSpecRanges()
	{
		ShipParseInfo ship = new ShipParseInfo();
		// In a ContainerSpec line, "a ... b" expands to the inclusive range a..b and a lone number
		// stands for itself. The groups give rows, columns, heights and types in that order, so
		// this line gives rows 1..4, column 2, heights 1..3 and type 0.
		int code = Parser().ParseShip("Ship1", Lines("Containers 40", "Position -300 32 512", "Heading 90", "ContainerSpec 1 ... 4 2 1 ... 3 0", "End"), ship);
		Assert.Equal(0, code);
		Assert.Equal(40, ship.numContainers);
		Assert.Equal(new Vector3(-300, 32, 512), ship.initPos);
		Assert.Equal(90f, ship.initHdg);
		ShipContSpec spec = Assert.Single(ship.contSpecs);
		Assert.Equal(new[] { 1, 2, 3, 4 }, spec.contRows);
		Assert.Equal(new[] { 2 }, spec.contCols);
		Assert.Equal(new[] { 1, 2, 3 }, spec.contHei);
		Assert.Equal(new[] { 0 }, spec.contTypes);
	}

	[Fact]
	public void ParseCraneClampsTheQuayPositionAndFixesXAndY()
	{
		CraneParseInfo crane = new CraneParseInfo();
		// The single Position value sets only z: 900 ends up held at 820, while x and y take fixed
		// values.
		Assert.Equal(0, Parser().ParseCrane("Crane1", Lines("Position 900", "Model 2"), crane));
		Assert.Equal(new Vector3(112.7f, 32, 820), crane.initPos);
		Assert.Equal(2, crane.model);
		Assert.Equal("Crane1", crane.name);
		// The same record is reused, and a lower position of 100 lands at z 410, under the bound.
		Parser().ParseCrane("Crane2", Lines("Position 100"), crane);
		Assert.Equal(410f, crane.initPos.z);
	}

	[Fact]
	public void ParseContainersExpandsRangesAndStopsAtEnd()
	{
		ContParseInfo cont = new ContParseInfo();
		// Row "2 5" lists two separate values. Parsing stops at End, so the Type line is never
		// read and types stays null.
		Assert.Equal(0, Parser().ParseContainers("Yard", Lines("Block 1 ... 3", "Row 2 5", "Col 1 ... 4", "End", "Type 9"), cont));
		Assert.Equal(new[] { 1, 2, 3 }, cont.blocks);
		Assert.Equal(new[] { 2, 5 }, cont.rows);
		Assert.Equal(new[] { 1, 2, 3, 4 }, cont.cols);
		Assert.Null(cont.types);
	}

	[Fact]
	public void MalformedLinesGiveTheirErrorCodes()
	{
		SimInit parser = Parser();
		// A Containers line without its count gives -1, and a Position with two of three
		// coordinates gives -2.
		Assert.Equal(-1, parser.ParseShip("Ship1", Lines("Containers"), new ShipParseInfo()));
		Assert.Equal(-2, parser.ParseShip("Ship1", Lines("Position 1 2"), new ShipParseInfo()));
		Assert.Equal(-3, parser.ParseVehicle("RS1", Lines("Heading"), new VehicleParseInfo()));
		// A range with no start value also gives -1.
		Assert.Equal(-1, parser.ParseShip("Ship1", Lines("ContainerSpec ... 4"), new ShipParseInfo()));
	}
}
