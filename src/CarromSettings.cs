namespace Carroms2
{
    // GamePage only creates the settings; none of them is read yet
    public class CarromSettings
    {
    }
}
