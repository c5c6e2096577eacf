/*
 * Plain mutable record for one level object, as returned by XMLParser.ReadXMLLevel and passed to
 * XMLParser.SaveXML.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectData
{
    public string tag;
    public float x;
    public float y;
    public float angle;
    public float scale;
	public float rotationSpeed;
    public float percentageOfDotsToActivate;

    public Color32 color;
}
