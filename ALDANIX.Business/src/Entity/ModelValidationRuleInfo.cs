namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Element of ModelFieldInfo.ValidationRules; nothing reads its contents.
    /// </summary>
    public class ModelValidationRuleInfo
    {
    }
}
