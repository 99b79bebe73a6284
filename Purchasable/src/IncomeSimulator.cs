/*
 * An empty singleton class built on RalroRoSingleton, with no members.
 */
using ProtoBuf;
using UnityEngine;

public class IncomeSimulator : RalroRoSingleton<IncomeSimulator>
{
    
}
