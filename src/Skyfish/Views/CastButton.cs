/*
 * Declares an empty MonoBehaviour named CastButton with no fields or methods.
 */
namespace peldador.Skyfish.Views
{
    public class CastButton : UnityEngine.MonoBehaviour
    {

    }
}
