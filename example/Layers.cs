// Layer numbers of the battle (Unity's user layers start at 8) and the masks the scripts cast against.
public static class Layers
{
    // Rabbit: every RabbitController (tag "Rabbit"); Turtle: every unit (tag "Turtle"); Tower: the tower's
    // ChiefController collider (tag "Tower"); Slot: SlotUseCheck slots (tag "Slot"); Button: the ChooseSlotButton
    // colliders (tag "Button"); Coin: dropped coins (tag "Coin"); Shot: bullets and effects, cast by nobody.
    public const int Rabbit = 8, Turtle = 9, Tower = 10, Slot = 11, Button = 12, Coin = 13, Shot = 14;

    public const int RabbitMask = 1 << Rabbit, TurtleMask = 1 << Turtle, TowerMask = 1 << Tower, SlotMask = 1 << Slot;

    // GameController.layerMaskDown: a press picks a button or a coin (never the slot under a coin);
    // layerMaskUp: a release lands on a slot or back on the pressed button.
    public const int Down = 1 << Button | 1 << Coin, Up = 1 << Button | 1 << Slot;
}
