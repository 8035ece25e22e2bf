/*
 * Holds the running language as a process-wide static setting, Arabic until set; Arabic's number 1
 * is what VacationPlanRepo compares lang with.
 */
namespace DAL.Workflow.Models
{
    public enum Languages
    {
        Arabic = 1,
        English = 2
    }

    /// <summary>Settings of the running application.</summary>
    public static class ApplicationContext
    {
        public static class AppConfiguration
        {
            public static Languages CurrentLanguage { get; set; } = Languages.Arabic;
        }
    }
}
