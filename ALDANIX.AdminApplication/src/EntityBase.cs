namespace ALDANIX.AdminApplication
{
    /// <summary>
    /// A keyed, named item shown in the program's lists.
    /// </summary>
    public class EntityBase
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public EntityBase Self => this;
    }
}
