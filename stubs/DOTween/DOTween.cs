// Stand-in for DOTween (DG.Tweening; the plug-in is absent): tweens run on the EngineLoop's frames.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
