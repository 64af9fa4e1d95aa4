using UnityEngine;

namespace peldador.Skyfish.Views.Loading
{
    /// <summary>
    /// Screen shown while LoadingManager loads a scene; LoadingManager closes it when done.
    /// </summary>
    public interface ILoadingView
    {
        GameObject GameObject { get; }

        void Show();

        void Close();
    }
}
