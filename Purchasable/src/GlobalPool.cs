/// <summary>
/// Scene singleton holding the dandelion, corpse-fly and lightning-kill pool holders. EditorSetup
/// precaches all three under this object's transform.
/// </summary>
public class GlobalPool : BaseSingleton<GlobalPool>
{
    public DandelionPoolHolder Dandelion;
    
    public CorpseFliesPoolHolder CorpseFlies;
    
    public LightningKillPoolHolder LightningKill;

    public override void EditorSetup()
    {
        base.EditorSetup();
        this.Dandelion.Precache(transform);
        this.CorpseFlies.Precache(transform);
        this.LightningKill.Precache(transform);
    }
}
