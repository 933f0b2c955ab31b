// ModManager imports this namespace; none of its classes is used yet.
namespace Assets.Scripts.BombBinder
{
}
