// The enemy types; each sets its values: name, speed, health, armor, money, power at the tower,
// height above the ground, aircraft.

public class Airplane : Enemy { public Airplane() { set("airplane", 120, 80, 0, 15, 8, 250, true); } }
/// <summary>
/// Height and isAir default to 0 and false, so ground enemies walk at y GROUND, -220, from the
/// default x 560.
/// </summary>
public class Car : Enemy { public Car() { set("car", 70, 60, 0, 8, 3); } }
/// <summary>
/// Aircraft keep their height: y stays GROUND + 170 = -50, because the fall in Enemy.update only
/// applies when isAir is false.
/// </summary>
public class Helicopter : Enemy { public Helicopter() { set("heli", 60, 120, 1, 15, 6, 170, true); } }
public class Tank1 : Enemy { public Tank1() { set("tank1", 35, 150, 2, 12, 6); } }
public class Tank2 : Enemy { public Tank2() { set("tank2", 30, 250, 3, 18, 8); } }
public class Tank3 : Enemy { public Tank3() { set("tank3", 25, 400, 5, 28, 12); } }
public class Tank4 : Enemy { public Tank4() { set("tank4", 20, 700, 8, 45, 18); } }
public class Unit1 : Enemy { public Unit1() { set("unit1", 45, 40, 0, 4, 2); } }
public class Unit2 : Enemy { public Unit2() { set("unit2", 45, 70, 1, 6, 3); } }
public class Wheel : Enemy { public Wheel() { set("wheel", 90, 50, 0, 6, 4); } }
public class Walker1 : Enemy { public Walker1() { set("walker1", 30, 300, 3, 25, 10); } }
public class Walker2 : Enemy { public Walker2() { set("walker2", 25, 500, 5, 40, 14); } }
public class Aerostat : Enemy { public Aerostat() { set("aerostat", 20, 300, 2, 25, 8, 220, true); } }
public class Airship : Enemy { public Airship() { set("airship", 15, 900, 6, 60, 15, 280, true); } }
/// <summary>
/// Not an aircraft, so it starts at y 280 and falls at FALL_SPEED 60 per second, about 8.3 s to the
/// ground; x 350 starts it nearer the tower than the default 560.
/// </summary>
public class Parashutist : Enemy { public Parashutist() { set("parashut", 40, 40, 0, 5, 2, 500); x = 350; } }
public class Tanket : Enemy { public Tanket() { set("tanket", 50, 100, 2, 10, 4); } }
public class Balloon : Enemy { public Balloon() { set("balloon", 25, 150, 0, 15, 5, 200, true); } }
/// <summary>
/// A mine that reaches the tower takes 25 health each second, the highest power of any type here.
/// </summary>
public class Mina : Enemy { public Mina() { set("mina", 60, 30, 0, 5, 25); } }
public class Artillery : Enemy { public Artillery() { set("artillery", 20, 350, 4, 30, 15); } }
public class TeslaCar : Enemy { public TeslaCar() { set("teslacar", 55, 200, 2, 20, 10); } }
public class ArmoredBug : Enemy { public ArmoredBug() { set("armored bug", 30, 300, 10, 30, 8); } }
public class Factory : Enemy { public Factory() { set("factory", 10, 1200, 6, 80, 10); unitName = "unit1"; unitInterval = 4000; } }
/// <summary>
/// Its unit2 appears at the carrier's x and height, y 30, and since unit2 is no aircraft it falls
/// the 250 units in about 4.2 s.
/// </summary>
public class Carrier : Enemy { public Carrier() { set("carrier", 15, 800, 4, 70, 8, 250, true); unitName = "unit2"; unitInterval = 5000; } }
public class Capsule : Enemy { public Capsule() { set("capsule", 40, 250, 3, 25, 5); unitName = "tanket"; unitInterval = 6000; } }
