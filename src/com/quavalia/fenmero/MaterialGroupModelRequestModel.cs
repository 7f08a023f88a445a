/*
 * Request with no fields or overrides of its own, so it sends only what RequestModel supplies.
 */
namespace com.quavalia.fenmero {
	public class MaterialGroupModelRequestModel:RequestModel{
	}
}
