/*
 * On each enable, every label gets its league's minimum and maximum contract counts. Labels and
 * leagues are paired by index up to the shorter array.
 */
using UnityEngine;

public class MercLeagueTabs : MonoBehaviour
{
      public tk2dTextMesh[] requirements;
      public Color currentColor = Color.yellow;

      void OnEnable()
      {
            MercLeagueRequirements();
      }

      // Contracts a week each merc league asks (min/max), the mercenary's own league marked.
      public void MercLeagueRequirements()
      {
            for (int i = 0; i < requirements.Length && i < ServerData.merc_leagues.Length; i++)
            {
                  MercLeague league = ServerData.merc_leagues[i];
                  requirements[i].text = league.min_contracts + "/" + league.max_contracts;
                  // Only the label whose index equals the mercenary's league is recoloured; with
                  // no mercenary, no colour is changed.
                  if (ServerData.mercenary != null && ServerData.mercenary.league == i)
                        requirements[i].color = currentColor;
            }
      }
}
