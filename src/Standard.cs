/*
 * Curriculum shapes filled by JsonUtility: each Standard holds subjects, and each subject holds
 * topics.
 */
using System;

[Serializable]
public partial class Standard
{
    public string ID;
    public SubjectsList[] Subject;
}

[Serializable]
public class SubjectsList
{
    public string SubName;

    public Topic[] topics;
}
