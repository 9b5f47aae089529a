// The start's VaultScene and BetaScene: built in code in place of the scene files. No script loads
// them; the start's scene argument does. The vault's treasure cards lie in a row at the bottom
// ("VaultCard(Clone)", the value on its text); dragged up into the vault ("vaultAnker") one is fed.
using System;
using UnityEngine;

namespace GameStart
{
	public static class VaultScenes
	{
		public static void Register()
		{
			var card = Wiring.Prefab("VaultCard", typeof(VaultCard)).GetComponent<VaultCard>();
			// The drag picks the card itself: its collider and tag lie on its root.
			card.col.transform.parent = null;
			card.col = card.gameObject.AddComponent<BoxCollider>();
			card.col.size = new Vector3(280, 400, 1);
			card.tag = "card";
			Wiring.Prefab("ShadowOilVault", typeof(ShadowOilVaultCard)).GetComponent<ShadowOilVaultCard>().icon.SetSprite("ShadowOil");
			Engine.RegisterScene("VaultScene", Vault);
			Engine.RegisterScene("BetaScene", () => { Scenes.Camera(); Wiring.Root("Beta", typeof(BetaController), typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("beta"); });
		}

		static void Vault()
		{
			Scenes.Camera();
			// The pool first, so that it is there when VaultController wakes.
			Scenes.Pool(Wiring.Prefab("VaultCard"), Wiring.Prefab("ShadowOilVault"));
			var vault = Wiring.Root("Vault", typeof(VaultController)).GetComponent<VaultController>();
			vault.vaultAnker.transform.localPosition = new Vector3(0, 400, 0);
			vault.cardAnker.parent = vault.vaultAnker.transform;
			vault.cardAnker.localPosition = new Vector3(0, 0, -2);
			vault.descText.transform.localPosition = new Vector3(0, 850, -1);
			// The unused feed button lies on the feed UI, which the vault hides.
			vault.feedUI.parent = vault.transform;
			vault.feedButton.transform.parent = vault.feedUI;
			// The bar and its count, under the vault.
			vault.barUI.localPosition = new Vector3(0, -100, -1);
			vault.bar.transform.parent = vault.amountText.transform.parent = vault.barUI;
			vault.bar.transform.localPosition = vault.amountText.transform.localPosition = Vector3.zero;
			// The scroll row at the bottom: its content starts at the screen's left edge, in front of the area.
			vault.scrollUI.transform.position = new Vector3(0, -500, 10);
			vault.content.parent = vault.scrollUI.transform;
			vault.content.localPosition = new Vector3(-540, 0, -10);
			// The drop area covers the row, in front of its cards, and is off until a card is pulled out.
			vault.dropArea.transform.position = new Vector3(0, -717, -5);
			vault.dropArea.size = new Vector3(1080, 460, 1);
			vault.dropArea.gameObject.SetActive(false);
		}
	}
}
