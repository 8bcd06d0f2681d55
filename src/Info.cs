/*
 * Nested data: a school lists standards, each naming topics that list model strings.
 */
using UnityEngine;
 

[System.Serializable]
public class Topic
{
    public string TName;
    public string[] Model;
}
public partial class Standard
{
    public string Name;
    public Topic[] Topics;
}
[System.Serializable]
public class School
{
    public Standard[] Standard;
}
