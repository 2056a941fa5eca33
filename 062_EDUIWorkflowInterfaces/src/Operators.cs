namespace EDUIWorkflowInterfaces
{
    public interface IOperator
    {
        bool Active { get; set; }
        bool ChangePassword { get; set; }
        string Description { get; set; }
        int ID { get; set; }
        string OperatorName { get; set; }
        string Password { get; set; }
        string UserName { get; set; }
        IUserGroups UserGroups { get; set; }
        IUserRights UserRights { get; }
    }

    public interface IUserGroup
    {
        string Description { get; set; }
        int ID { get; set; }
        string Name { get; set; }
        IUserRights Rights { get; set; }
    }

    /// <summary>
    /// One user right; its ID is the number the rights checks test (1, 4, 5, 6, 11, 41, ...).
    /// </summary>
    public interface IUserRight
    {
        string Description { get; set; }
        int ID { get; set; }
        string Name { get; set; }
    }

    public interface IPreferences
    {
        int HistorySpan { get; set; }
        string DBVersion { get; set; }
        bool LateToTest { get; set; }
        bool CheckFireSensor { get; set; }
        int PhoneTestFrequency { get; set; }
    }
}
