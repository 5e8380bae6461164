/*
 * Holds the option sets for generating real-world terrain: elevation and texture sources, result
 * formats, building and road settings, update channels, and Mapbox feature kinds. Most are plain
 * choices numbered 0, 1, 2 in declaration order, so inserting a member shifts the stored number of
 * every member after it. The Mapbox and road enums instead give each member its own power of two,
 * so several kinds can be OR-ed into one integer mask; a mask of 0 matches no member.
 */
namespace InfinityCode.RealWorldTerrain
{
    public enum RealWorldTerrainBuildR2Collider
    {
        none,
        primitive,
        simple,
        complex
    }

    /// <summary>
    /// The explicit numbers equal the declaration order and pin each mode's stored integer, so
    /// reordering members would not change what 2 means.
    /// </summary>
    public enum RealWorldTerrainBuildR2RenderMode
    {
        none = 0,
        box = 1,
        simple = 2,
        full = 3
    }

    public enum RealWorldTerrainBuildingBottomMode
    {
        followRealWorldData,
        followTerrain
    }

    public enum RealWorldTerrainByteOrder
    {
        Windows,
        Mac
    }

    public enum RealWorldTerrainElevationProvider
    {
        SRTM,
        BingMaps,
        SRTM30,
        Mapbox
    }

    public enum RealWorldTerrainElevationRange
    {
        autoDetect,
        fixedValue,
        realWorldValue
    }

    public enum RealWorldTerrainElevationType
    {
        realWorld,
        heightmap
    }

    public enum RealWorldTerrainGenerateBuildingPhaseEnum
    {
        house,
        wall
    }

    public enum RealWorldTerrainGenerateType
    {
        full,
        terrain,
        texture,
        additional
    }

    /// <summary>
    /// Sixteen single-bit members run from 0x001 to 0x8000; together they give 0xFFFF, and park
    /// with wood gives 0x080 | 0x4000 = 0x4080.
    /// </summary>
    public enum RealWorldTerrainMapboxLanduse
    {
        aboriginal_lands = 0x001,
        agriculture = 0x002,
        airport = 0x004,
        cemetery = 0x008,
        glacier = 0x010,
        grass = 0x020,
        hospital = 0x040,
        park = 0x080,
        piste = 0x100,
        pitch = 0x200,
        rock = 0x400,
        sand = 0x800,
        school = 0x1000,
        scrub = 0x2000,
        wood = 0x4000,
        facility = 0x8000
    }

    /// <summary>
    /// Three bits, so a mask covering every overlay kind is 0x07.
    /// </summary>
    public enum RealWorldTerrainMapboxLanduseOverlay
    {
        national_park = 0x01,
        wetland = 0x02,
        wetland_noveg = 0x04
    }

    public enum RealWorldTerrainMapboxLayer
    {
        building,
        landuse_overlay,
        landuse,
        road,
        water,
        waterway,
        structure
    }

    /// <summary>
    /// Seven bits; the full mask is 0x7F, and cliff with tower is 0x01 | 0x40 = 0x41.
    /// </summary>
    public enum RealWorldTerrainMapboxStructure
    {
        cliff = 0x01,
        fence = 0x02,
        gate = 0x04,
        hedge = 0x08,
        land = 0x10,
        steps = 0x20,
        tower = 0x40
    }

    /// <summary>
    /// Six bits, so the full mask is 0x3F.
    /// </summary>
    public enum RealWorldTerrainMapboxWaterway
    {
        river = 0x01,
        canal = 0x02,
        stream = 0x04,
        stream_intermittent = 0x08,
        drain = 0x10,
        ditch = 0x20
    }

    public enum RealWorldTerrainMaxElevation
    {
        autoDetect,
        realWorldValue
    }

    public enum RealWorldTerrainOSMOverpassServer
    {
        main,
        main2,
        french,
        taiwan,
        kumiSystems
    }

    public enum RealWorldTerrainRawType
    {
        RAW,
        mapboxRGB
    }

    public enum RealWorldTerrainResultType
    {
        terrain,
        mesh,
        gaiaStamp,
        rawFile
    }

    /// <summary>
    /// Twenty-four bits run from motorway at bit 0 to path at bit 23, so the full mask 0xFFFFFF
    /// still fits in an int; primary with its link road is 0x000004 | 0x000400 = 0x000404.
    /// </summary>
    public enum RealWorldTerrainRoadType
    {
        motorway = 0x000001,
        trunk = 0x000002,
        primary = 0x000004,
        secondary = 0x000008,
        tertiary = 0x000010,
        unclassified = 0x000020,
        residential = 0x000040,
        service = 0x000080,
        motorway_link = 0x000100,
        trunk_link = 0x000200,
        primary_link = 0x000400,
        secondary_link = 0x000800,
        tertiary_link = 0x001000,
        living_street = 0x002000,
        pedestrian = 0x004000,
        track = 0x008000,
        bus_guideway = 0x010000,
        raceway = 0x020000,
        road = 0x040000,
        footway = 0x080000,
        cycleway = 0x100000,
        bridleway = 0x200000,
        steps = 0x400000,
        path = 0x800000
    }

    public enum RealWorldTerrainRoadTypeMode
    {
        simple,
        advanced
    }

    public enum RealWorldTerrainRoofType
    {
        dome,
        flat
    }

    public enum RealWorldTerrainTextureFileType
    {
        png,
        jpg
    }

    /// <summary>
    /// The named providers take 0 to 5 by position, while custom is fixed at 999, so its stored
    /// value does not move when providers are added before it.
    /// </summary>
    public enum RealWorldTerrainTextureProvider
    {
        arcGIS,
        google,
        mapQuest,
        nokia,
        virtualEarth,
        openStreetMap,
        custom = 999
    }

    public enum RealWorldTerrainTextureResultType
    {
        regularTexture,
        hugeTexture,
        terrainLayers
    }

    public enum RealWorldTerrainTextureType
    {
        satellite,
        terrain,
        relief
    }

    public enum RealWorldTerrainUpdateType
    {
        all,
        alpha,
        beta,
        releaseCandidate,
        stable
    }

    public enum RealWorldTerrainVolumeGrassOutsidePoints
    {
        removeOutsidePoints,
        noMakeAllMeshes,
        noMakeMeshesWithOutsidePoints
    }
}
