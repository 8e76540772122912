namespace PelroTo
{
    public enum EntityState
    {
        Undefined = 0,
        /// <summary>
        /// _Begin and Idle share the value 1, so the real states run from 1 up to Num minus 1.
        /// </summary>
        _Begin = 1,
        Idle = _Begin,
        Move,
        MoveStop,
        Dead,
        BeAttacked,
        OutControl,
        Jump,
        InAir,
        Land,
        Casting,
        UseSkill,
        UseItem,
        Wait,
        Collect,
        UseableObj,
        Prepare,
        AnimPlay,
        Dash,
        DigTreasure,
        Sleep,
        Mount,
        AnimPlayWithEffect,
        SimpleMove,
        SimpleDead,
        SimpleBeAttacked,
        // Ids the priority state checks and clean-ups name; no entity state is registered for them.
        Action,
        Defend,
        DieNoEffect,
        Revival,
        /// <summary>
        /// Num must stay last; adding states before it raises it.
        /// </summary>
        Num,
    }

    public enum PhysicsState
    {
        UnDefine = -1,
        InAir = 0,
        OnGround,
        /// <summary>
        /// Land and Fly are OnGround and InAir; the moving pet states come next.
        /// </summary>
        Land = OnGround,
        Fly = InAir,
        PetMovingFly = 2,
        PetMovingLand = 3,
        /// <summary>
        /// Any is 255, far from the real states, so a range check cannot include it by accident.
        /// </summary>
        Any = 255,
    }

    public enum DyBlockType
    {
        None = 0,
        Circle,
        AABB,
        OBB,
    }
}
