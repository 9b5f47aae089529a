/*
 * Data shapes for a tutorial list: each tutorial has an ID and cards holding type and amount
 * strings.
 */
using System;
using System.Collections.Generic;

public class Tutorialcard
{
    public string type { get; set; }
    public String amount { get; set; }
}

public class Tutorial
{
    public string ID { get; set; }
    public List<Tutorialcard> tutorialcards { get; set; }

}

public class TutorialList
{
    public List<Tutorial> tutorial { get; set; }
}
