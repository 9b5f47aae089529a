/*
 * Holds a deck's cards in separate lists, one per card type.
 */
using System.Collections.Generic;

public class SeededDeck {

	/// <summary>
	/// Leaves every list null until a caller assigns it.
	/// </summary>
	public SeededDeck() {
	}

	public List<EnemyCard> enemyCards { get; set; }
	public List<ObstacleCard> obstacleCards { get; set; }
	public List<SkillCard> skillCards { get; set; }
	public List<TreasureCard> treasureCards { get; set; }

	public List<SeededEquipmentCard> seededEquipmentCards { get; set; }
}
