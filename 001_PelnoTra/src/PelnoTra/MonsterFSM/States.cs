namespace PelnoTra.MonsterFSM
{
    // The monster states that behave as the common ones.

    public class Wait : PelnoTra.Wait { }
    public class BeAttacked : PelnoTra.BeAttacked { }
    public class Casting : PelnoTra.Casting { }
    public class UseSkill : PelnoTra.UseSkill { }
    public class OutControl : PelnoTra.OutControl { }
    public class Prepare : PelnoTra.Prepare { }
    public class AnimPlay : PelnoTra.AnimPlay { }
}
