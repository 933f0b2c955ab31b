public class NeedyComponent : BombComponent
{
}
