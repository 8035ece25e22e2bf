/*
 * Exposes fixed integer length limits as static expression-bodied properties, each returning a
 * constant, with no shared state.
 */
namespace SharedKernel.Workflow
{
    public static class PropertiesLengthFields
    {
 
        public static int _20_ => 20;
        public static int _50_ => 50;
        public static int _100_ => 100;
        public static int _150_ => 150;
        /// <summary>
        /// NameMaxLength, Arabic_NameMaxLength and _150_ each return 150 separately, so editing one
        /// leaves the others unchanged.
        /// </summary>
        public static int NameMaxLength => 150;
        public static int Arabic_NameMaxLength => 150;
        public static int LinkOrUrlMaxLength => 250;
        public static int _200_ => 200;
        public static int _250_ => 250;
        public static int _500_ => 500;
    }
}
