/*
 * Processor applied to a Listener with Start and removed from it with End.
 */
namespace ElveTro.Gameplay.ProcessorSystem {

	public interface IProcessor {

		void Start(Listener influencedMagic);

		void End(Listener influencedMagic);
	}

}
