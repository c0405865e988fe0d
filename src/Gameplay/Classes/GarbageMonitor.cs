/*
 * Measures how much the managed heap grows inside up to three named code regions, and keeps
 * frame-rate figures, then formats both into a text report. Callers bracket a region with
 * Before(pair) and After(pair) on slots 0–2, and AllocatePair labels a slot. A drop in heap size
 * is taken as a garbage collection, which starts a new measuring interval. Update, called each
 * frame, advances the timers and FPS and then rebuilds the report with CheckTrash.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using GarageGames.Torque.Core;

namespace BreakLimit.Gameplay.Classes
{
    public class GarbageMonitor
    {
        /// <summary>
        /// Heap readings taken by Before and After for each of the three slots; a pair index
        /// outside 0–2 throws.
        /// </summary>
        int[] _bytesold;
        int[] _bytesnew;
        string[] _names;

        /// <summary>
        /// Count of After calls since the last detected collection; updatesold keeps the count from
        /// the previous interval.
        /// </summary>
        int updates;
        int updatesold;

        NTStringBuilder sb = new NTStringBuilder(500);

        string text = string.Empty;

        int myUpdates;
        public int[] BytesUsed {get; set;}
        int FPS;
        int FPSAvg;

        long totalFPS;
        int totalUpdates;

        /// <summary>
        /// Seconds since the last detected collection; oldtime keeps the whole seconds of the
        /// previous interval.
        /// </summary>
        double time;
        double fpsTime;
        int oldtime;

        /// <summary>
        /// _lastdump is the peak heap seen before the last collection, and _maxheap is the peak
        /// seen since then.
        /// </summary>
        int _lastdump;
        int _maxheap;

        public GarbageMonitor()
        {
            BytesUsed = new int[3];
            _bytesold = new int[3];
            _bytesnew = new int[3];

            _names = new string[3];

            for (int i = 0; i < 3; i++)
            {
                BytesUsed[i] = 0;
                _bytesold[i] = 0;
                _bytesnew[i] = 0;
                _names[i] = "Not Used";
            }
            text = sb.String;
        }

        /// <summary>
        /// Records the heap size at the start of a measured region and raises the peak if needed.
        /// </summary>
        public void Before(int pair)
        {
            _bytesold[pair] = (int)GC.GetTotalMemory(false);

            if (_maxheap < _bytesold[pair])
                _maxheap = _bytesold[pair];
        }
        /// <summary>
        /// A reading below any earlier peak counts as a collection: the intervals roll over, every
        /// slot restarts from the current size and all totals go to zero. Otherwise the growth
        /// since Before is added to the slot, e.g. 1,000 then 1,400 adds 400.
        /// </summary>
        public void After(int pair)
        {
            _bytesnew[pair] = (int)GC.GetTotalMemory(false);

            if (_maxheap < _bytesnew[pair])
                _maxheap = _bytesnew[pair];

            if (_maxheap > _bytesnew[pair])
            {
                //heap was garbage collected, last frame minimum is current and max is reset
                updatesold = updates;
                updates = 1;

                oldtime = (int)time;
                time = 0;

                _lastdump = _maxheap;
                _maxheap = _bytesnew[pair];

                // Every slot gets the new baseline so the next Before/After pair measures from the
                // collected heap, not from the old readings.
                for (int i = 0; i < 3; i++)
                {
                    _bytesold[i] = _bytesnew[pair];
                    _bytesnew[i] = _bytesnew[pair];
                    BytesUsed[i] = 0;
                }                
            }
            else
            {
                updates++;
                BytesUsed[pair] += _bytesnew[pair] - _bytesold[pair];
            }
        }

        public void AllocatePair(int pair, string name)
        {
            _names[pair] = name;
        }
        /// <summary>
        /// Zeroes the readings and totals but keeps the slot names.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < 3; i++)
            {
                BytesUsed[i] = 0;
                _bytesold[i] = 0;
                _bytesnew[i] = 0;
            }
        }

        public void ResetTotalFPS()
        {
            totalFPS = 0;
            totalUpdates = 0;
        }
        /// <summary>
        /// FPS is recomputed about every 0.1 s as frames divided by elapsed seconds, e.g. 7 frames
        /// in 0.116 s gives 60; FPSAvg averages these samples until ResetTotalFPS.
        /// </summary>
        public void Update(GameTime t)
        {
            time += t.ElapsedGameTime.TotalSeconds;
            fpsTime += t.ElapsedGameTime.TotalSeconds;

            myUpdates++;

            if (fpsTime > .1)
            {
                FPS = (int)(myUpdates / fpsTime);
                totalFPS += FPS;
                totalUpdates++;
                FPSAvg = (int)(totalFPS / totalUpdates);

                myUpdates = 0;
                fpsTime = 0;
            }

            CheckTrash();
        }   

        public string GarbageReport
        {
            get
            {
                return text;
            }
        }

        /// <summary>
        /// Rebuilds the report: byte totals for each slot, then current and previous values for
        /// updates, seconds, heap size (slot 0's last reading against the pre-collection peak) and
        /// FPS (latest against average).
        /// </summary>
        public void CheckTrash()
        {
            sb.Clear();

            sb.Append("\n=====Garbage Report=====\n");

            sb.Append(_names[0]);
            sb.Append(": ");
            sb.AppendNumber(BytesUsed[0]);
            sb.Append("\n");

            sb.Append(_names[1]);
            sb.Append(": ");
            sb.AppendNumber(BytesUsed[1]);
            sb.Append("\n");

            sb.Append(_names[2]);
            sb.Append(": ");
            sb.AppendNumber(BytesUsed[2]);

            sb.Append("\nUpdates: "); 
            sb.AppendNumber(updates);
            sb.Append(" / ");
            sb.AppendNumber(updatesold);

            sb.Append("\nSeconds: ");
            sb.AppendNumber((int)time); 
            sb.Append(" / ");
            sb.AppendNumber(oldtime); 

            sb.Append("\nHeap Size: ");
            sb.AppendNumber(_bytesnew[0]);
            sb.Append(" / ");
            sb.AppendNumber(_lastdump);

            sb.Append("\nFPS: ");
            sb.AppendNumber(FPS);
            sb.Append(" / ");
            sb.AppendNumber(FPSAvg);
        }
    }
}
