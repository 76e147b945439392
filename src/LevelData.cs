/*
 * Holds one level's saved progress, which starts as not completed.
 */
using System;

namespace Titan.Level
{
    [Serializable]
    public class LevelData
    {
        public bool levelCompleted = false;
    }
}
