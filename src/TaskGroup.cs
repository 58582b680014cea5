/*
 * One task group: a level, its group index and its tasks.
 */
using System;
using Framework;

[Serializable]
public class TaskGroup
{
    public int level;
    public int groupIndex;
    public Task[] tasks;
}
