/*
 * Reads animation frames from a CSV stream and serves them by animation key and frame index. Load
 * fills a key-to-frame-list table row by row, then builds one AnimationFrameSet per key holding
 * its frame count and per-frame durations, so frame set index i and FindFrame(key, i) describe the
 * same frame. FindFrameSet and FindFrame return null rather than throwing when a key or index is
 * not present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using PeltaRia.IO;
using PeltaRia.Text;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Games.Torrevan.Core
{
    internal class AnimationManager
    {

        /// <summary>
        /// Built from animationFrames at the end of Load, one entry per key; keys compare with the
        /// default, case-sensitive string comparer.
        /// </summary>
        private Dictionary<string, AnimationFrameSet> frameSets;
        /// <summary>
        /// Frames of each key in the order their rows appear in the file; rows of one key need not
        /// be adjacent.
        /// </summary>
        private Dictionary<string, List<AnimationFrame>> animationFrames;


        public AnimationManager()
        {
            this.frameSets = new Dictionary<string, AnimationFrameSet>();
            this.animationFrames = new Dictionary<string, List<AnimationFrame>>();
        }

        public AnimationFrameSet FindFrameSet(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            AnimationFrameSet frameSet;
            if (this.frameSets.TryGetValue(key, out frameSet))
            {
                return frameSet;
            }
            return null;
        }

        /// <summary>
        /// An index outside 0 to Count - 1 returns null, the same as an unknown key; a key with 3
        /// frames answers indexes 0, 1 and 2 only.
        /// </summary>
        public AnimationFrame FindFrame(string key, int index)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            List<AnimationFrame> frames;
            if (this.animationFrames.TryGetValue(key, out frames))
            {
                if (0 <= index && index < frames.Count)
                {
                    return frames[index];
                }
            }
            return null;
        }

        public void Load(Stream source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Clearing first makes Load replace, not merge with, anything loaded before.
            this.frameSets.Clear();
            this.animationFrames.Clear();

            // The reader picks the encoding from a byte order mark, and disposing it also closes
            // source, so the stream cannot be reused after Load.
            using (StreamReader sourceReader = new StreamReader(source, true))
            {
                using (CsvTextReader reader = new CsvTextReader(sourceReader))
                {
                    // Skip header
                    reader.Read();

                    // Rows with fewer than eight fields are skipped; the columns are key, x, y,
                    // width, height, origin x, origin y and duration in milliseconds, and extra
                    // columns are ignored.
                    while (reader.Read())
                    {
                        string[] values = reader.GetRow();
                        if (values.Length >= 8)
                        {
                            string key = values[0];
                            int x = Serializer.DecodeInt32(values[1]);
                            int y = Serializer.DecodeInt32(values[2]);
                            int width = Serializer.DecodeInt32(values[3]);
                            int height = Serializer.DecodeInt32(values[4]);
                            int originX = Serializer.DecodeInt32(values[5]);
                            int originY = Serializer.DecodeInt32(values[6]);
                            int durationMilliseconds = Serializer.DecodeInt32(values[7]);

                            List<AnimationFrame> frames;
                            if (!this.animationFrames.TryGetValue(key, out frames))
                            {
                                frames = new List<AnimationFrame>();
                                this.animationFrames.Add(key, frames);
                            }

                            AnimationFrame frame = new AnimationFrame()
                            {
                                Bounds = new Rectangle2I(x, y, width, height),
                                Origin = new Vector2I(originX, originY),
                                DurationMilliseconds = durationMilliseconds
                            };
                            frames.Add(frame);
                        }
                    }
                }
            }

            // Frame sets are built only after every row is read, so a key's durations cover all
            // its frames even when its rows are scattered.
            foreach (KeyValuePair<string, List<AnimationFrame>> item in this.animationFrames)
            {
                AnimationFrameSet frameSet = new AnimationFrameSet()
                {
                    FrameCount = item.Value.Count
                };
                
                for (int i = 0; i < item.Value.Count; i++)
                {
                    frameSet.SetDurationMilliseconds(i, item.Value[i].DurationMilliseconds);
                }
                
                this.frameSets.Add(item.Key, frameSet);
            }
        }

    }

}
