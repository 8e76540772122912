/*
 * Reads and writes a binary map-info file holding scene markers (trigger, NPC, spawn point,
 * monster, collection, useable-object and waypoint records), and builds an editing root GameObject
 * from an XML tree plus a waypoint file. SaveScene collects marker components under a root, writes
 * a placeholder MapHeader, appends each section while noting its count, offset and length, then
 * rewinds and writes the header again with those values. Loading reverses this: MapHeader.Read
 * checks the tag and version, then MapBody.Read seeks to each non-empty section and fills one list
 * of plain data records per section through their FillData methods. Header offsets are absolute
 * stream positions, so sections can be read in any order, but the records inside a section are
 * parsed back to back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Common;
using Network.Messages;

namespace MapElement
{
    public static class MapInfoData
    {
        /// <summary>
        /// Every generated file name ends with this suffix plus an extension, so a scene named Town
        /// maps to Town_MapInfo.bytes for the binary file and Town_MapInfo.xml for the XML tree.
        /// </summary>
        public static string FileSuffixName = "_MapInfo";
        public static string FileExtName = FileSuffixName + ".bytes";
        public static string XmlExtName = FileSuffixName + ".xml";

        public static string MapInfoFolderName = "MapInfo";
        /// <summary>
        /// Appended directly to the scene-based name with no extra separator because it already
        /// starts with an underscore: scene Town with suffix day gives Town_day_wayPoint.bytes in
        /// LoadScene(sceneName, suffix).
        /// </summary>
        public static string WayPointByteName = "_wayPoint.bytes";

        /// <summary>
        /// Root folder for the XML and waypoint files used by LoadScene(sceneName, suffix); the
        /// value is fetched from GameFilePathDef on every access.
        /// </summary>
        public static string MapInfoPathName
        {
            get { return GameFilePathDef.MapInfoData_MapInfoPathName; }
        }

        /// <summary>
        /// Loads the binary map info for a scene path by deriving the file name from the scene's
        /// last path segment. Returns a MapBody when the header is accepted and the body read
        /// succeeds, otherwise null.
        /// </summary>
        static public MapBody LoadSceneMsg(string pathName,  string sceneName, string gameObjectName = null)
        {
            // Only the last segment is used: "Assets/Scenes/Town.unity" yields the segment
            // "Town.unity".
            string[] sceneNames = sceneName.Split('/');
            if (sceneNames.Length == 0)
                return null;

            string name;
            // The name is cut at the first dot, not the last: "Town.unity" becomes "Town", and
            // "Town.v2.unity" also becomes "Town"; the result then gets "_MapInfo.bytes".
            int dotIndex = sceneNames[sceneNames.Length - 1].IndexOf('.');
            if (dotIndex != -1)
            {
                name = sceneNames[sceneNames.Length - 1].Substring(0, dotIndex);
            }
            else
            {
                name = sceneNames[sceneNames.Length - 1];
            }

            name += FileExtName;

            string byteFilePath = StringUtils.CombineString(pathName, "/", name);
            // Returns null without opening a stream when ResourcesUtils reports no asset at the
            // combined path.
            if (!ResourcesUtils.ExistAsset(byteFilePath))
                return null;

            FileStream fs = null;
            try
            {
                fs = new FileStream(pathName + "/" + name, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                MapHeader header = new MapHeader();
                // A wrong tag or version stops the load here with null.
                if (!header.Read(r))
                    return null;
                // Rewinds to the file start; MapBody.Read then seeks to each non-empty section's
                // absolute offset on its own.
                r.BaseStream.Seek(0, SeekOrigin.Begin);

                MapBody body = new MapBody(header);
                if (body.Read(r))
                    return body;

            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on every exit from the try, including the early returns, so the stream is
                // closed whether or not the load succeeds.
                if (fs != null)
                    fs.Close();
            }
            
            // Reached when an exception of any type was swallowed above, or when body.Read reports
            // failure.
            return null;
        }

        /// <summary>
        /// Same loading path as LoadSceneMsg, except that the last path segment is used as the file
        /// name exactly as given, extension included, and no asset check is made first. For example
        /// "maps/world.bytes" opens pathName + "/world.bytes".
        /// </summary>
        static public MapBody LoadSceneMsg_ForWorldMap(string pathName, string sceneName, string gameObjectName)
        {
            string[] sceneNames = sceneName.Split('/');

            if (sceneNames.Length == 0)
                return null;

            string name = sceneNames[sceneNames.Length - 1];

            FileStream fs = null;
            try
            {
                // A missing file raises FileNotFoundException, which is an IOException and so ends
                // in a null result; exceptions of other types propagate to the caller.
                fs = new FileStream(pathName + "/" + name, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                MapHeader header = new MapHeader();
                if (!header.Read(r))
                    return null;
                r.BaseStream.Seek(0, SeekOrigin.Begin);

                MapBody body = new MapBody(header);
                if (body.Read(r))
                    return body;

            }
            catch (IOException)
            {

            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            
            return null;
        }

        static public GameObject LoadScene(string pathName, string sceneName, string gameObjectName)
        {
            string[] sceneNames = sceneName.Split('/');
            if (sceneNames.Length == 0)
                return null;

            string name;
            int dotIndex = sceneNames[sceneNames.Length - 1].IndexOf('.');
            if (dotIndex != -1)
            {
                name = sceneNames[sceneNames.Length - 1].Substring(0, dotIndex);
            }
            else
            {
                name = sceneNames[sceneNames.Length - 1];
            }

            name += FileExtName;

            FileStream fs = null;
            try
            {
                fs = new FileStream(pathName + "/" + name, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                MapHeader header = new MapHeader();
                header.Read(r);
                return null;
            }
            catch (IOException)
            {

            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return null;
        }

        /// <summary>
        /// Writes the binary map info for the markers under root and returns true once the final
        /// header is written. Returns false when an IOException occurs; other exceptions propagate
        /// to the caller.
        /// </summary>
        static public bool SaveScene(string pathName, string sceneName, GameObject root, string suffix = null)
        {
            string[] sceneNames = sceneName.Split('/');
            if (sceneNames.Length == 0)
                return false;

            string name;
            int dotIndex = sceneNames[sceneNames.Length - 1].IndexOf('.');
            if (dotIndex != -1)
            {
                name = sceneNames[sceneNames.Length - 1].Substring(0, dotIndex);
            }
            else
            {
                name = sceneNames[sceneNames.Length - 1];
            }

            // A suffix is inserted before the extension: scene "Town" with suffix "day" writes
            // Town_day_MapInfo.bytes.
            if (!string.IsNullOrEmpty(suffix))
            {
                name += "_" + suffix;
            }

            name += FileExtName;

            FileStream fs = null;
            try
            {
                // Passing true includes inactive children, so disabled markers are saved as well.
                WayPoint[] waypoints = root.GetComponentsInChildren<WayPoint>(true);
                // A scene without waypoints is only logged; the save continues and writes an empty
                // waypoint section.
                if (waypoints.Length == 0)
                    ULogFile.sharedInstance.LogError("No WayPoint for this scene! Please add WayPoint for this scene: " + sceneName);

                Trigger[] triggers = root.GetComponentsInChildren<Trigger>(true);
                NpcStub[] npcStubs = root.GetComponentsInChildren<NpcStub>(true);
                SpawnPoint[] spawnPoints = root.GetComponentsInChildren<SpawnPoint>(true);
                MonsterStub[] monsterStubs = root.GetComponentsInChildren<MonsterStub>(true);
                CollectionStub[] collectionStubs = root.GetComponentsInChildren<CollectionStub>(true);
                UseableObjStub[] useableStubs = root.GetComponentsInChildren<UseableObjStub>(true);

                // FileMode.Create truncates an existing file with the same name.
                fs = new FileStream(pathName + "/" + name, FileMode.Create, FileAccess.Write);
                BinaryWriter w = new BinaryWriter(fs);

                MapHeader header = new MapHeader();
                // Writes a placeholder header whose counts are zero and offsets -1, only to
                // reserve space at the start of the stream; the real values are written over it at
                // the end.
                header.Save(w);

                // The header is the first thing written, so its length equals the position right
                // after it.
                header.headerSize = (int)w.BaseStream.Position;

                //trigger
                header.numTrigger = triggers.Length;
                // Each section follows the same pattern: record the count, note the position as
                // the offset, serialize the records, then store position minus offset as the
                // length.
                header.triggerDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < triggers.Length; i++)
                {
                    // Trigger ids are reassigned on the components themselves, starting at 1 and
                    // following the order GetComponentsInChildren returns.
                    triggers[i].m_id = i + 1;
                    triggers[i].Serialize(w);
                }

                header.triggerDataLength = (int)w.BaseStream.Position - header.triggerDataOffset;
                //trigger end

                //spawn point
                header.numSpawnPoint = spawnPoints.Length;
                // Sections are written to the file in a different order from the header fields and
                // from MapBody.Read; this works because the reader seeks to every offset.
                header.spawnPointDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < spawnPoints.Length; ++i)
                {
                    // Spawn point ids also start at 1, for example three spawn points get 1, 2 and
                    // 3.
                    spawnPoints[i].m_id = i + 1;
                    spawnPoints[i].Serialize(w);
                }

                header.spawnPointDataLength = (int)w.BaseStream.Position - header.spawnPointDataOffset;
                //spawn point end

                //npc
                header.numNpcStub = npcStubs.Length;
                header.npcDataOffset = (int)w.BaseStream.Position;

                // NPC, monster, collection and useable records are written with whatever id the
                // components already carry; this method does not renumber them.
                for (int i = 0; i < npcStubs.Length; i++)
                {
                    npcStubs[i].Serialize(w);
                }

                header.npcDataLength = (int)w.BaseStream.Position - header.npcDataOffset;
                //npc end 

                //monster
                header.numMonsterStub = monsterStubs.Length;
                header.monsterDataOffset = (int)w.BaseStream.Position;
                for (int i = 0; i < monsterStubs.Length; i++)
                {
                    monsterStubs[i].Serialize(w);
                }

                header.monsterDataLength = (int)w.BaseStream.Position - header.monsterDataOffset;
                //monster end

                //Collection
                header.numCollectionStub = collectionStubs.Length;
                header.collectionDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < collectionStubs.Length; i++)
                {
                    collectionStubs[i].Serialize(w);
                }

                header.collectionLength = (int)w.BaseStream.Position - header.collectionDataOffset;
                //Collection end 

                //useable
                header.numUseableObjStub = useableStubs.Length;
                header.useableObjDataOffset = (int)w.BaseStream.Position;
                foreach (UseableObjStub m in useableStubs)
                {
                    m.Serialize(w);
                }

                header.useableObjLength = (int)w.BaseStream.Position - header.useableObjDataOffset;
                //useable end

                //wayPoints
                //give duplicated main waypoints unique names
                if (waypoints.Length > 0)
                {
                    // Only waypoints whose GameObject name is exactly "WayPoint" are renamed; the
                    // first keeps its name and later ones get an index suffix.
                    WayPoint[] mainWaypoints = Array.FindAll(waypoints, wp => wp.gameObject.name.Equals("WayPoint"));
                    if (mainWaypoints.Length > 0)
                    {
                        for (int i = 1; i < mainWaypoints.Length; i++)
                        {
                            // With three such waypoints the names become "WayPoint", "WayPoint_1"
                            // and "WayPoint_2"; the scene objects themselves are renamed, not only
                            // the saved data.
                            mainWaypoints[i].gameObject.name = mainWaypoints[i].gameObject.name + string.Format("_{0}", i);
                        }
                    }
                }

                for (int i = 0; i < waypoints.Length; ++i)
                {
                    // Waypoint ids start at 0, unlike trigger and spawn point ids, and are
                    // assigned after renaming.
                    waypoints[i].m_id = i;
                }

                header.numWaypoint = waypoints.Length;
                header.wayPointDataOffset = (int)w.BaseStream.Position;
                foreach (WayPoint wp in waypoints)
                {
                    // Copies the GameObject name, including any suffix just added, into the field
                    // that Serialize writes.
                    wp.m_name = wp.name;
                    wp.Serialize(w);
                }

                header.wayPointDataLength = (int)w.BaseStream.Position - header.wayPointDataOffset;
                //wayPoints end 

                MessageSerializer.Write_StringFixSize(w, "EOF", 4);
                // The recorded file size includes the four-byte end marker written just before.
                header.fileSize = (int)w.BaseStream.Position;

                // Rewinds so the final header overwrites the placeholder at offset 0.
                w.Seek(0, SeekOrigin.Begin);

                // Both Save calls write the same fields in the same order, so the second header
                // takes exactly the placeholder's space and does not run into the trigger data.
                header.Save(w);

                return true;
            }
            catch (IOException)
            {

            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            // Reached only after an IOException was caught.
            return false;
        }

        /// <summary>
        /// Fixed-layout file header: a four-byte tag and version, then the header and file sizes,
        /// then a count, absolute offset and byte length for each record section. Save and Read
        /// must handle the fields in the same order.
        /// </summary>
        public class MapHeader
        {
            /// <summary>
            /// Written by Save in place of the instance field, and the only version Read accepts.
            /// </summary>
            public const int Version = 1;
            public static byte[] Tag = { (byte)'S', (byte)'C', (byte)'E', (byte)'N' };
            /// <summary>
            /// Holds the tag bytes last read from a file; Save always writes the static Tag
            /// instead.
            /// </summary>
            public byte[] tag = new byte[4];

            public int version = Version;
            public int headerSize;
            public int fileSize;
            public int numTrigger;

            /// <summary>
            /// An offset of -1 marks a section not yet written; MapBody.Read uses an offset only
            /// when that section's count is above zero.
            /// </summary>
            public int triggerDataOffset = -1;
            public int triggerDataLength;

            public int numNpcStub;
            public int npcDataOffset = -1;
            public int npcDataLength;

            public int numMonsterStub;
            public int monsterDataOffset = -1;
            public int monsterDataLength;

            public int numSpawnPoint;
            public int spawnPointDataOffset = -1;
            public int spawnPointDataLength;

            public int numWaypoint;
            public int wayPointDataOffset = -1;
            public int wayPointDataLength;

            public int numCollectionStub;
            public int collectionDataOffset = -1;
            public int collectionLength;

            public int numUseableObjStub;
            public int useableObjDataOffset = -1;
            public int useableObjLength;

            /// <summary>
            /// Five further count, offset and length triples that nothing in this file fills; they
            /// are still written and read so the header keeps the same layout.
            /// </summary>
            public int numReservedObj_1;
            public int reservedObjDataOffset_1 = -1;
            public int reservedObjDataLength_1;

            public int numReservedObj_2;
            public int reservedObjDataOffset_2 = -1;
            public int reservedObjDataLength_2;

            public int numReservedObj_3;
            public int reservedObjDataOffset_3 = -1;
            public int reservedObjDataLength_3;

            public int numReservedObj_4;
            public int reservedObjDataOffset_4 = -1;
            public int reservedObjDataLength_4;

            public int numReservedObj_5;
            public int reservedObjDataOffset_5 = -1;
            public int reservedObjDataLength_5;

            /// <summary>
            /// Field order here defines the on-disk layout and must match Read exactly.
            /// </summary>
            public void Save(BinaryWriter w)
            {
                MessageSerializer.Write_BytesFixSize(w, Tag, 4);
                MessageSerializer.Write_Int32(w, Version);

                MessageSerializer.Write_Int32(w, headerSize);
                MessageSerializer.Write_Int32(w, fileSize);
                MessageSerializer.Write_Int32(w, numTrigger);
                MessageSerializer.Write_Int32(w, triggerDataOffset);
                MessageSerializer.Write_Int32(w, triggerDataLength);
                MessageSerializer.Write_Int32(w, numNpcStub);
                MessageSerializer.Write_Int32(w, npcDataOffset);
                MessageSerializer.Write_Int32(w, npcDataLength);
                MessageSerializer.Write_Int32(w, numMonsterStub);
                MessageSerializer.Write_Int32(w, monsterDataOffset);
                MessageSerializer.Write_Int32(w, monsterDataLength);
                MessageSerializer.Write_Int32(w, numSpawnPoint);
                MessageSerializer.Write_Int32(w, spawnPointDataOffset);
                MessageSerializer.Write_Int32(w, spawnPointDataLength);
                MessageSerializer.Write_Int32(w, numWaypoint);
                MessageSerializer.Write_Int32(w, wayPointDataOffset);
                MessageSerializer.Write_Int32(w, wayPointDataLength);
                MessageSerializer.Write_Int32(w, numCollectionStub);
                MessageSerializer.Write_Int32(w, collectionDataOffset);
                MessageSerializer.Write_Int32(w, collectionLength);

                MessageSerializer.Write_Int32(w, numUseableObjStub);
                MessageSerializer.Write_Int32(w, useableObjDataOffset);
                MessageSerializer.Write_Int32(w, useableObjLength);

                MessageSerializer.Write_Int32(w, numReservedObj_1);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_1);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_1);

                MessageSerializer.Write_Int32(w, numReservedObj_2);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_2);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_2);

                MessageSerializer.Write_Int32(w, numReservedObj_3);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_3);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_3);

                MessageSerializer.Write_Int32(w, numReservedObj_4);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_4);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_4);

                MessageSerializer.Write_Int32(w, numReservedObj_5);
                MessageSerializer.Write_Int32(w, reservedObjDataOffset_5);
                MessageSerializer.Write_Int32(w, reservedObjDataLength_5);
            }

            /// <summary>
            /// Returns false on a tag or version mismatch; otherwise fills every field in Save
            /// order and returns true.
            /// </summary>
            public bool Read(BinaryReader r)
            {
                tag = MessageSerializer.Read_BytesFixSize(r, 4);

                // On a mismatch the method returns before reading the version, so all fields after
                // tag keep their earlier values.
                if (!Tag.SequenceEqual(tag))
                    return false;

                version = MessageSerializer.Read_Int32(r);
                if (version != Version)
                    return false;

                headerSize = MessageSerializer.Read_Int32(r);
                fileSize = MessageSerializer.Read_Int32(r);

                numTrigger = MessageSerializer.Read_Int32(r);
                triggerDataOffset = MessageSerializer.Read_Int32(r);
                triggerDataLength = MessageSerializer.Read_Int32(r);

                numNpcStub = MessageSerializer.Read_Int32(r);
                npcDataOffset = MessageSerializer.Read_Int32(r);
                npcDataLength = MessageSerializer.Read_Int32(r);

                numMonsterStub = MessageSerializer.Read_Int32(r);
                monsterDataOffset = MessageSerializer.Read_Int32(r);
                monsterDataLength = MessageSerializer.Read_Int32(r);

                numSpawnPoint = MessageSerializer.Read_Int32(r);
                spawnPointDataOffset = MessageSerializer.Read_Int32(r);
                spawnPointDataLength = MessageSerializer.Read_Int32(r);

                numWaypoint = MessageSerializer.Read_Int32(r);
                wayPointDataOffset = MessageSerializer.Read_Int32(r);
                wayPointDataLength = MessageSerializer.Read_Int32(r);

                numCollectionStub = MessageSerializer.Read_Int32(r);
                collectionDataOffset = MessageSerializer.Read_Int32(r);
                collectionLength = MessageSerializer.Read_Int32(r);

                numUseableObjStub = MessageSerializer.Read_Int32(r);
                useableObjDataOffset = MessageSerializer.Read_Int32(r);
                useableObjLength = MessageSerializer.Read_Int32(r);

                numReservedObj_1 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_1 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_1 = MessageSerializer.Read_Int32(r);

                numReservedObj_2 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_2 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_2 = MessageSerializer.Read_Int32(r);

                numReservedObj_3 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_3 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_3 = MessageSerializer.Read_Int32(r);

                numReservedObj_4 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_4 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_4 = MessageSerializer.Read_Int32(r);

                numReservedObj_5 = MessageSerializer.Read_Int32(r);
                reservedObjDataOffset_5 = MessageSerializer.Read_Int32(r);
                reservedObjDataLength_5 = MessageSerializer.Read_Int32(r);

                return true;
            }
        }


        /// <summary>
        /// Holds the parsed records of one map file, grouped by section, using the offsets and
        /// counts of the header it was built with.
        /// </summary>
        public class MapBody
        {
            /// <summary>
            /// Must be a header that has already been read successfully; its counts and offsets
            /// drive every seek in Read.
            /// </summary>
            MapHeader myHeader;

            /// <summary>
            /// Each list receives only records whose FillData returned true, so a list can hold
            /// fewer entries than the header count.
            /// </summary>
            List<TriggerData> triggers = new List<TriggerData>();
            List<NpcStubData> npcStubs = new List<NpcStubData>();
            List<SpawnPointData> spawnPoints = new List<SpawnPointData>();
            List<MonsterStubData> monsterStubs = new List<MonsterStubData>();
            List<WayPointData> wayPoints = new List<WayPointData>();
            List<CollectionData> collections = new List<CollectionData>();
            List<UseableObjData> useableObjs = new List<UseableObjData>();

            public MapBody(MapHeader header)
            {
                myHeader = header;
            }

            /// <summary>
            /// These properties return the body's own lists rather than copies, so changes made by
            /// callers are visible through the body.
            /// </summary>
            public List<TriggerData> mapTriggers { get { return triggers; } }
            public List<NpcStubData> mapNpcStubs { get { return npcStubs; } }
            public List<SpawnPointData> mapSpawnPoints { get { return spawnPoints; } }
            public List<MonsterStubData> mapMonsterStubs { get { return monsterStubs; } }
            public List<WayPointData> mapWayPoints { get { return wayPoints; } }
            public List<CollectionData> mapCollections { get { return collections; } }
            public List<UseableObjData> mapUseableObjs { get { return useableObjs; } }

            /// <summary>
            /// Appends parsed records to the lists without clearing them, so calling Read twice on
            /// one body duplicates every record.
            /// </summary>
            public bool Read(BinaryReader r)
            {
                try
                {
                    // A section with count zero is skipped entirely, which keeps the reader from
                    // seeking to an offset of -1.
                    if (myHeader.numTrigger > 0)
                    {
                        // Seeks to the absolute position noted at save time; the records of the
                        // section are then read one after another with no further seeks.
                        r.BaseStream.Seek(myHeader.triggerDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numTrigger; i++)
                        {
                            TriggerData t = new TriggerData();
                            // A record with an empty name is dropped, but its bytes have already
                            // been consumed, so the next record still starts at the right
                            // position.
                            if (t.FillData(r))
                            {
                                triggers.Add(t);
                            }
                        }
                    }

                    if (myHeader.numNpcStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.npcDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numNpcStub; i++)
                        {
                            NpcStubData n = new NpcStubData();
                            if (n.FillData(r))
                            {
                                npcStubs.Add(n);
                            }
                        }
                    }

                    if (myHeader.numSpawnPoint > 0)
                    {
                        r.BaseStream.Seek(myHeader.spawnPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numSpawnPoint; i++)
                        {
                            SpawnPointData s = new SpawnPointData();
                            if (s.FillData(r))
                            {
                                spawnPoints.Add(s);
                            }
                        }
                    }

                    if (myHeader.numMonsterStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.monsterDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numMonsterStub; i++)
                        {
                            MonsterStubData m = new MonsterStubData();

                            if (m.FillData(r))
                            {
                                monsterStubs.Add(m);
                            }
                        }
                    }

                    // Waypoints are read fifth here although SaveScene writes them last; the
                    // absolute seek makes the order irrelevant.
                    if (myHeader.numWaypoint > 0)
                    {
                        r.BaseStream.Seek(myHeader.wayPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numWaypoint; i++)
                        {
                            WayPointData w = new WayPointData();
                            if (w.FillData(r))
                            {
                                wayPoints.Add(w);
                            }
                        }
                    }

                    if (myHeader.numCollectionStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.collectionDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numCollectionStub; i++)
                        {
                            CollectionData d = new CollectionData();
                            if (d.FillData(r))
                                collections.Add(d);
                        }
                    }

                    if (myHeader.numUseableObjStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.useableObjDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numUseableObjStub; i++)
                        {
                            UseableObjData d = new UseableObjData();
                            if (d.FillData(r))
                                useableObjs.Add(d);
                        }
                    }
                }
                catch (IOException)
                {

                }

                // An IOException stops reading at whichever section it hit; records added before
                // that stay in the lists, and the method returns true in both cases.
                return true;
            }
        }

        /// <summary>
        /// Builds the editing root for a scene: loads the XML object tree when one exists, falls
        /// back to an empty GameObject, makes sure a "[WayPoint]" child exists, and loads the
        /// waypoint file into that child.
        /// </summary>
        static public GameObject LoadScene(string sceneName, string suffix = null)
        {
            // For scene "Town" with suffix "day" the base becomes MapInfoPathName + "/Town_day",
            // giving Town_day_MapInfo.xml and Town_day_wayPoint.bytes.
            string filename = MapInfoPathName + "/" + sceneName;

            if (!string.IsNullOrEmpty(suffix))
            {
                filename = filename + "_" + suffix;
            }

            string extFile = filename + XmlExtName;

            GameObject mapGO = null;

            bool bExist = File.Exists(extFile);
            if (bExist)
            {
                mapGO = ObjectSerializer.DeserializeTree(extFile);
            }

            // A missing XML file silently yields an empty root; an error is logged only when the
            // file existed but DeserializeTree returned null.
            if (mapGO == null)
            {
                mapGO = new GameObject();

                if (bExist)
                {
                    ULogFile.sharedInstance.LogError("Load scene[{0}] failed!", sceneName);
                }
            }

            // The root is always renamed and reset to the origin with identity rotation and unit
            // scale, whichever way it was obtained.
            mapGO.name = "[SceneObjects]";
            mapGO.transform.position = Vector3.zero;
            mapGO.transform.rotation = Quaternion.identity;
            mapGO.transform.localScale = Vector3.one;

            // Looks for a direct child named "[WayPoint]" that a loaded XML tree may already
            // contain.
            Transform gameObjParent = mapGO.transform.FindChild("[WayPoint]");

            if (gameObjParent == null)
            {
                // The new child gets an identity transform before it is parented; since the root
                // is already at the origin, its local and world transforms match.
                GameObject empty = new GameObject("[WayPoint]");
                gameObjParent = empty.transform;
                gameObjParent.position = Vector3.zero;
                gameObjParent.rotation = Quaternion.identity;
                gameObjParent.localScale = Vector3.one;
                gameObjParent.parent = mapGO.transform;
                // Takes the root's layer so the waypoint container shares it.
                gameObjParent.gameObject.layer = mapGO.layer;
            }

            extFile = filename + WayPointByteName;

            // Waypoints are loaded under the container whether it was found or newly created.
            WayPointPlanData.LoadWayPointDate(gameObjParent.gameObject, extFile);

            return mapGO;
        }
    }

    /// <summary>
    /// Trigger record as parsed from the binary map file. Only the common fields and the input
    /// argument list are kept; the remaining trigger settings are read just to move past them in
    /// the stream.
    /// </summary>
    public class TriggerData
    {
        public TriggerData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public List<string> m_inArgs;

        /// <summary>
        /// Reads the common prefix (position, rotation, fixed-size name, id), then the trigger's
        /// type, command and three parameters as fixed-size 32 strings, two floats, an int, two
        /// string lists and shape data that depends on the type.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            // Only the y component of the stored rotation quaternion is kept; it is the raw
            // component, not an angle.
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            // The type must be read before the shape data, because it decides how many further
            // values the switch below consumes.
            TriggerVolume.VolumeType triggerType = (TriggerVolume.VolumeType)MessageSerializer.Read_Int32(r);
            string cmd = MessageSerializer.Read_StringFixSize(r, 32);
            string param1 = MessageSerializer.Read_StringFixSize(r, 32);
            string param2 = MessageSerializer.Read_StringFixSize(r, 32);
            string param3 = MessageSerializer.Read_StringFixSize(r, 32);

            float fireInterval = MessageSerializer.Read_Single(r);
            float delayTime = MessageSerializer.Read_Single(r);
            int enable = MessageSerializer.Read_Int32(r);


            // Only the input argument list is kept; the output list is read and discarded so the
            // stream moves past it.
            m_inArgs = MessageSerializer.ReadList_String(r);
            List<string> outResults = MessageSerializer.ReadList_String(r);

            // The shape values are read only to advance the stream: a box consumes two Vector3
            // values and a sphere consumes one Vector3 plus a float.
            switch (triggerType)
            {
                case TriggerVolume.VolumeType.Box:
                    {
                        Vector3 size = MessageSerializer.Read_Vector3(r);
                        Vector3 offset = MessageSerializer.Read_Vector3(r);
                    }
                    break;

                case TriggerVolume.VolumeType.Sphere:
                    {
                        Vector3 offset = MessageSerializer.Read_Vector3(r);
                        float Radius = MessageSerializer.Read_Single(r);
                    }
                    break;

                // Any other volume type has no shape data in this layout, so nothing more is read.
                default:
                    break;
            }

            // An empty name marks the record as rejected; MapBody.Read then drops it after its
            // bytes have been consumed.
            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// NPC record; its layout is the shared prefix of position, rotation, fixed-size 32 name and
    /// id, with no extra data after it.
    /// </summary>
    public class NpcStubData
    {
        public NpcStubData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        /// <summary>
        /// Reads exactly the shared prefix and returns false for an empty name so the caller skips
        /// the record.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// Spawn point record with the same layout as NpcStubData; its id is the 1-based value assigned
    /// in SaveScene.
    /// </summary>
    public class SpawnPointData
    {
        public SpawnPointData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// Monster record with the same layout as NpcStubData.
    /// </summary>
    public class MonsterStubData
    {
        public MonsterStubData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// Waypoint record with the same layout as NpcStubData; its id is the 0-based index set in
    /// SaveScene, and its name may carry the "_n" suffix added there.
    /// </summary>
    public class WayPointData
    {
        public WayPointData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// Collection record with the same layout as NpcStubData; the explicit zero for m_direction
    /// matches the default the other records get implicitly.
    /// </summary>
    public class CollectionData
    {
        public CollectionData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction = 0;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };

    /// <summary>
    /// Useable object record with the same layout as NpcStubData.
    /// </summary>
    public class UseableObjData
    {
        public UseableObjData()
        {
        }

        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        /// <summary>
        /// Like the other FillData methods, this has to consume exactly one record's bytes, because
        /// the next record in the section is read straight after it with no seek.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            Quaternion q = MessageSerializer.Read_Quaternion(r);
            m_direction = q.y;

            m_name = MessageSerializer.Read_StringFixSize(r, 32);
            m_id = MessageSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    };
}
