using UnityEngine;
using UnityEngine.UI;

public  enum TaskType
{
    Daily = 0,
    Achievement = 1
}

public  enum TaskViewEnum
{
    DailyPage = 0,
    AchievementPage = 1
}
