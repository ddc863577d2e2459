// Stand-in for DOTween: the game imports the namespace but uses none of its members; a namespace from another assembly exists only through a type.
namespace DG.Tweening { static class DOTween { } }
