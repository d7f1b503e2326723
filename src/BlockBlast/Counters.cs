/*
 * Holds serializable per-level objective settings, plus a shared integer counter whose IsFinish
 * reports true once it drops to zero or below.
 */
using System;
namespace BlockBlast {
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
public class CounterByReferance {
    public int counter;
    public CounterByReferance() {

    }
    public bool IsFinish() {
        return counter <= 0;
    }

}
}
