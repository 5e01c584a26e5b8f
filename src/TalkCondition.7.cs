using UnityEngine;

public partial class TalkCondition
{
}
