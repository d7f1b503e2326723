using System;

namespace MatchThree
{
    /// <summary>
    /// One objective as the level file and the builder keep it: a type with its count, and for
    /// keys and colours the number of kinds the count is shared between.
    /// </summary>
    [Serializable]
    public class ObjectiveData
    {
        public bool IsOn;
        public GameHandler.LevelObjective ObjectiveType;
        public PlayObject.PlayObjectType mainType;
        public PlayObject.PlayObjectColor subType;
        public int TotalCount;
        public int TotalTypes;
    }

    /// <summary>
    /// A class rather than a plain int, so that every hit and effect of one step can share one
    /// counter of what is still running.
    /// </summary>
    public class CounterByReferance
    {
        public int counter;

        public bool IsFinish()
        {
            return counter <= 0;
        }
    }
}
