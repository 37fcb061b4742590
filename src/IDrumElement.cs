/// <summary>
/// An item a store drum can hold: a skin element, a weapon, an ability or a satellite.
/// </summary>
public interface IDrumElement
{
}
