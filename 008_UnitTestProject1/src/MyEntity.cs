/*
 * Plain stored row with an integer key, a name and a weekday number.
 */
namespace UnitTestProject1
{
    public class MyEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int WeekDay { get; set; }
    }
}
