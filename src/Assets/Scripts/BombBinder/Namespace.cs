// ModManager imports this namespace; none of its classes is used.
namespace Assets.Scripts.BombBinder
{
}
