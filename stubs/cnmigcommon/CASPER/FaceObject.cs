// Stand-in for the host application: a face found in a photo by the host's library database.
namespace CASPERUtility
{
    public class FaceObject
    {
    }
}
