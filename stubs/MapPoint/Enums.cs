// Stand-in for the MapPoint 2004 map object model (its enumerations), written from the program's calls;
// no vendor source was used. Only the values the program uses are declared. GeoShapeType.geoFreeform is
// 5 because the program writes that number into the zone data it stores.
namespace MapPoint
{
	public enum GeoShapeType
	{
		geoAutoShape = 1,
		geoFreeform = 5,
		geoLine = 9,
		geoTextBox = 17
	}

	public enum GeoAutoShapeType
	{
		geoShapeRectangle = 1,
		geoShapeOval = 9,
		geoShapeRadius = 10
	}

	/// <summary>
	/// Segment preference; the program uses 0 for the quickest way.
	/// </summary>
	public enum GeoSegmentPreferences
	{
		geoSegmentShortest = 1
	}

	public enum GeoBalloonState
	{
		geoDisplayNone = 0,
		geoDisplayBalloon = 2
	}

	public enum GeoOrderCmd
	{
		geoMoveUp = 1,
		geoMoveDown = 2
	}

	public enum GeoZOrderCmd
	{
		geoSendToBack = 1,
		geoSendBehindRoads = 5
	}

	public enum GeoPrintArea
	{
		geoPrintFullPage = 1,
		geoPrintMap = 2,
		geoPrintDirections = 3
	}

	public enum GeoPrintQuality
	{
		geoPrintQualityNormal = 1
	}

	public enum GeoPrintOrientation
	{
		geoPrintPortrait = 1,
		geoPrintLandscape = 2
	}
}
