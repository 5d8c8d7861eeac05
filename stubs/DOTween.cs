// DOTween (tweening): plain stand-in; the game only says `using DG.Tweening;`, which needs one type in the namespace.
namespace DG.Tweening { class Placeholder { } }
